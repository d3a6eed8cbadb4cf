/* Stand-in for a serial device's modem lines, for a pseudo-terminal used as a virtual serial
 * line. Preloaded (LD_PRELOAD) into the program and the tests: a pseudo-terminal has no modem
 * lines and refuses TIOCMBIS, TIOCMBIC, TIOCMGET and TIOCMSET with ENOTTY, which makes Mono's
 * SerialPort.Open fail as it sets DTR and RTS. Those four calls succeed here on a terminal that
 * refuses them (TIOCMGET reads no line set); every other call is passed on unchanged.
 * Build: gcc -shared -fPIC -o stubs/libptyioctl.so stubs/ptyioctl.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        result = 0;
    }
    return result;
}
