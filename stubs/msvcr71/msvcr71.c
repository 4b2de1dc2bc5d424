/*
 * Stand-in for msvcr71.dll, the Windows C runtime, which no machine here has. It exports the one
 * function that FPUExceptionDisabler calls, _control87, and does its work on this machine's
 * floating-point environment through fenv: for each exception bit in mask, a set bit in newValue
 * masks (disables) that exception's trap and a clear bit enables it. It returns the resulting
 * control word's exception bits (a set bit means masked). Built into libmsvcr71.so, which Mono
 * loads for DllImport("msvcr71.dll").
 */
#define _GNU_SOURCE
#include <fenv.h>

#define _EM_INEXACT    0x00000001u
#define _EM_UNDERFLOW  0x00000002u
#define _EM_OVERFLOW   0x00000004u
#define _EM_ZERODIVIDE 0x00000008u
#define _EM_INVALID    0x00000010u
#define _EM_DENORMAL   0x00080000u

static const struct { unsigned int em; int fe; } s_map[] = {
    { _EM_INEXACT, FE_INEXACT },
    { _EM_UNDERFLOW, FE_UNDERFLOW },
    { _EM_OVERFLOW, FE_OVERFLOW },
    { _EM_ZERODIVIDE, FE_DIVBYZERO },
    { _EM_INVALID, FE_INVALID },
#ifdef __FE_DENORM
    { _EM_DENORMAL, __FE_DENORM },
#endif
};

#define MAP_COUNT (sizeof(s_map) / sizeof(s_map[0]))

unsigned int _control87(unsigned int newValue, unsigned int mask)
{
    unsigned int word = 0;
    int enabled;
    unsigned int i;

    for (i = 0; i < MAP_COUNT; i++) {
        if (mask & s_map[i].em) {
            if (newValue & s_map[i].em)
                fedisableexcept(s_map[i].fe);
            else
                feenableexcept(s_map[i].fe);
        }
    }

    enabled = fegetexcept();
    for (i = 0; i < MAP_COUNT; i++) {
        if (!(enabled & s_map[i].fe))
            word |= s_map[i].em;
    }
    return word;
}
