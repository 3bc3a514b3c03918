/*
 * Stand-in helper for the serial gateway stand-in (serial_gateway.py), not part of the program.
 * Loaded with LD_PRELOAD, it lets the modem-control ioctls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC)
 * succeed on a device that refuses them, such as a pseudo-terminal, so that Mono's SerialPort.Open,
 * which sets DTR and RTS, works on the stand-in's pty. Every other call is passed on unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*realIoctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (realIoctl == NULL)
    {
        realIoctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    }
    result = realIoctl(fd, request, arg);

    if (result < 0 && (errno == ENOTTY || errno == EINVAL)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = 0;
        }
        return 0;
    }
    return result;
}
