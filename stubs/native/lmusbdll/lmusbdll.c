/* Stand-in for lmusbdll.dll, the driver library of the drives' USB boot loader: this machine has
   no such USB device and no driver, so no device opens and every transfer fails. */
#include <stddef.h>
#include <stdint.h>

#define ERROR_DEVICE_NOT_CONNECTED 1167u

void *InitializeDevice(uint16_t vid, uint16_t pid, void *guid, int *driverInstalled)
{
    (void)vid; (void)pid; (void)guid;
    if (driverInstalled)
        *driverInstalled = 0;
    return NULL;
}

uint32_t ReadUSBPacket(void *handle, uint8_t *buffer, uint32_t size, uint32_t *read, uint32_t timeoutMs, void *hBreak)
{
    (void)handle; (void)buffer; (void)size; (void)timeoutMs; (void)hBreak;
    if (read)
        *read = 0;
    return ERROR_DEVICE_NOT_CONNECTED;
}

int WriteUSBPacket(void *handle, uint8_t *buffer, uint32_t size, uint32_t *written)
{
    (void)handle; (void)buffer; (void)size;
    if (written)
        *written = 0;
    return 0;
}

int TerminateDevice(void *handle)
{
    return handle != NULL;
}
