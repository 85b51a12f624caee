/* Stand-in for lmusbdll.dll, the driver library of the drives' USB boot loader: the device is a
   link "VID_xxxx&PID_yyyy" in the working folder (as the WMI stand-in lists it) to a tty that a
   device stand-in serves; its bulk pipe is that tty. Without the link no device opens. */
#include <fcntl.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <unistd.h>

#define ERROR_SUCCESS 0u
#define ERROR_TIMEOUT 1460u
#define ERROR_DEVICE_NOT_CONNECTED 1167u

void *InitializeDevice(uint16_t vid, uint16_t pid, void *guid, int *driverInstalled)
{
    char name[32];
    int fd;
    (void)guid;
    snprintf(name, sizeof name, "VID_%04X&PID_%04X", vid, pid);
    fd = open(name, O_RDWR | O_NOCTTY);
    if (driverInstalled)
        *driverInstalled = fd >= 0;
    return fd < 0 ? NULL : (void *)(intptr_t)(fd + 1);
}

uint32_t ReadUSBPacket(void *handle, uint8_t *buffer, uint32_t size, uint32_t *read_, uint32_t timeoutMs, void *hBreak)
{
    struct pollfd p;
    ssize_t n;
    (void)hBreak;
    if (read_)
        *read_ = 0;
    if (handle == NULL)
        return ERROR_DEVICE_NOT_CONNECTED;
    p.fd = (int)(intptr_t)handle - 1;
    p.events = POLLIN;
    if (poll(&p, 1, (int)timeoutMs) <= 0)
        return ERROR_TIMEOUT;
    n = read(p.fd, buffer, size);
    if (n < 0)
        return ERROR_DEVICE_NOT_CONNECTED;
    if (read_)
        *read_ = (uint32_t)n;
    return ERROR_SUCCESS;
}

int WriteUSBPacket(void *handle, uint8_t *buffer, uint32_t size, uint32_t *written)
{
    ssize_t n = handle == NULL ? -1 : write((int)(intptr_t)handle - 1, buffer, size);
    if (written)
        *written = n < 0 ? 0 : (uint32_t)n;
    return n == (ssize_t)size;
}

int TerminateDevice(void *handle)
{
    return handle != NULL && close((int)(intptr_t)handle - 1) == 0;
}
