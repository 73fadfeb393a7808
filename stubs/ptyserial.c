/*
 * Stand-in for the modem lines of a real serial port, so that Mono's System.IO.Ports.SerialPort
 * can open the pseudo-terminal of the board stand-in (stubs/board.py). A pty has no modem lines:
 * the DTR/RTS ioctls SerialPort makes when it opens and closes a port (TIOCMGET, TIOCMSET,
 * TIOCMBIS, TIOCMBIC) fail there with ENOTTY, and the open fails with them. This library wraps
 * ioctl; when one of those requests fails with ENOTTY or EINVAL it succeeds on lines kept here
 * instead (CTS, DSR and CD held, as by a board that is attached). Everything else passes through.
 *
 * build: gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
 * use:   LD_PRELOAD=$PWD/stubs/ptyserial.so mono WELRATRA.exe ...
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int myLines = TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

int ioctl(int lFd, unsigned long lRequest, ...)
{
    static int (*lRealIoctl)(int, unsigned long, ...) = 0;
    va_list lArgs;
    void *lArg;
    int lResult;

    va_start(lArgs, lRequest);
    lArg = va_arg(lArgs, void *);
    va_end(lArgs);
    if (lRealIoctl == 0)
    {
        lRealIoctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    }
    lResult = lRealIoctl(lFd, lRequest, lArg);
    if (lResult != -1 || (errno != ENOTTY && errno != EINVAL))
    {
        return lResult;
    }
    switch (lRequest)
    {
    case TIOCMGET:
        *(int *)lArg = myLines;
        return 0;
    case TIOCMSET:
        myLines = *(int *)lArg;
        return 0;
    case TIOCMBIS:
        myLines |= *(int *)lArg;
        return 0;
    case TIOCMBIC:
        myLines &= ~*(int *)lArg;
        return 0;
    default:
        return lResult;
    }
}
