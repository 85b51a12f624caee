/* Stand-in for the Win32 serial-port calls of kernel32 (CreateFile, ReadFile, WriteFile, SetCommState,
   SetCommTimeouts, PurgeComm, ClearCommError, ...) that the serial kernel of part 165 makes, for the
   tests on Linux: DeviceSim's MNTR drive maps these kernel32 entries here. "\\.\COMn" opens the link
   COMn in the folder set by win32com_folder (a pseudo-terminal of the drive). Handles are file
   descriptors; a read waits for all the bytes asked for or the total read timeout, as Windows does
   with a zero interval. Handles not opened here are refused. */
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define MAXFD 1024
static int timeouts[MAXFD];
static char opened[MAXFD];
static char folder[512] = ".";

static int handle(void *h)
{
    intptr_t fd = (intptr_t)h;
    if (fd < 0 || fd >= MAXFD || !opened[fd]) { errno = EBADF; return -1; }
    return (int)fd;
}

void win32com_folder(const char *path) { snprintf(folder, sizeof folder, "%s", path); }

void *CreateFile(const char *name, unsigned access, unsigned share, void *sa, unsigned disposition, unsigned flags, void *tmpl)
{
    char path[1024];
    if (strncmp(name, "\\\\.\\", 4) == 0) name += 4;
    snprintf(path, sizeof path, "%s/%s", folder, name);
    int fd = open(path, O_RDWR | O_NOCTTY);
    if (fd < 0 || fd >= MAXFD) return (void *)(intptr_t)-1;
    struct termios t;
    if (tcgetattr(fd, &t) == 0) { cfmakeraw(&t); tcsetattr(fd, TCSANOW, &t); }
    opened[fd] = 1;
    timeouts[fd] = 0;
    return (void *)(intptr_t)fd;
}

int CloseHandle(void *h) { int fd = handle(h); if (fd < 0) return 0; opened[fd] = 0; return close(fd) == 0; }
int CancelIo(void *h) { return handle(h) >= 0; }
int SetupComm(void *h, unsigned in, unsigned out) { return handle(h) >= 0; }
int SetCommState(void *h, void *dcb) { return handle(h) >= 0; }

/* COMMTIMEOUTS: interval, read multiplier, read constant, write multiplier, write constant. */
int SetCommTimeouts(void *h, int *cto) { int fd = handle(h); if (fd < 0) return 0; timeouts[fd] = cto[2]; return 1; }

int PurgeComm(void *h, unsigned flags)
{
    int fd = handle(h);
    if (fd < 0) return 0;
    if (flags & 0x0A) tcflush(fd, TCIFLUSH);
    if (flags & 0x05) tcflush(fd, TCOFLUSH);
    return 1;
}

/* COMSTAT: flags, bytes in the input queue, bytes in the output queue. */
int ClearCommError(void *h, unsigned *errors, unsigned *stat)
{
    int fd = handle(h), n = 0;
    if (errors) *errors = 0;
    memset(stat, 0, 3 * sizeof(unsigned));
    if (fd < 0 || ioctl(fd, FIONREAD, &n) != 0) return 0;
    stat[1] = (unsigned)n;
    return 1;
}

int WriteFile(void *h, const unsigned char *buffer, unsigned count, unsigned *written, void *overlapped)
{
    int fd = handle(h);
    unsigned done = 0;
    while (fd >= 0 && done < count) {
        ssize_t n = write(fd, buffer + done, count - done);
        if (n <= 0) break;
        done += (unsigned)n;
    }
    if (written) *written = done;
    return fd >= 0 && done == count;
}

static long now_ms(void) { struct timespec ts; clock_gettime(CLOCK_MONOTONIC, &ts); return ts.tv_sec * 1000L + ts.tv_nsec / 1000000; }

int ReadFile(void *h, unsigned char *buffer, unsigned count, unsigned *read_count, void *overlapped)
{
    int fd = handle(h);
    unsigned done = 0;
    if (read_count) *read_count = 0;
    if (fd < 0) return 0;
    long deadline = now_ms() + timeouts[fd];
    while (done < count) {
        long left = deadline - now_ms();
        struct pollfd p = { fd, POLLIN, 0 };
        if (left <= 0 || poll(&p, 1, (int)left) <= 0 || !(p.revents & POLLIN)) break;
        ssize_t n = read(fd, buffer + done, count - done);
        if (n <= 0) break;
        done += (unsigned)n;
    }
    if (read_count) *read_count = done;
    return 1;
}
