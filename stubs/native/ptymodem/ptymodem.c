/* Stand-in for the modem lines of a serial port that is a pseudo-terminal (DeviceSim's serial
   drive): Mono 6.8's set_signal (libMonoPosixHelper), which SerialPort.Open calls for DTR and RTS,
   fails where a pseudo-terminal has no modem lines (ENOTTY). The serial drive (and RalleTix's
   RalleTix.mono.config) maps Mono's set_signal here; this one sets the line as Mono's does and
   lets a port without lines be. */
#include <errno.h>
#include <sys/ioctl.h>

static int code(int signal)
{
    switch (signal) {
    case 1: return TIOCM_CAR;
    case 2: return TIOCM_CTS;
    case 4: return TIOCM_DSR;
    case 8: return TIOCM_DTR;
    case 16: return TIOCM_RTS;
    }
    return 0;
}

int set_signal(int fd, int signal, int value)
{
    int signals, expected = code(signal);
    if (ioctl(fd, TIOCMGET, &signals) == -1)
        return errno == ENOTTY || errno == EINVAL ? 1 : -1;
    if (((signals & expected) != 0) == (value != 0))
        return 1;
    signals = value ? (signals | expected) : (signals & ~expected);
    return ioctl(fd, TIOCMSET, &signals) == -1 ? -1 : 1;
}
