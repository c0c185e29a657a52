/*
 * Stand-in for Win32 kernel32's SetThreadExecutionState, which this OS lacks. Mono loads it in
 * place of kernel32.dll through the dllmap in ActuarialExcelAddinMenus.dll.config. It keeps the
 * flags (ES_CONTINUOUS ones until the next ES_CONTINUOUS call, as Win32 does) and returns the
 * previous state, as Win32 does; it does not keep the machine awake.
 */
#define ES_CONTINUOUS 0x80000000u

static unsigned int state = ES_CONTINUOUS;

unsigned int SetThreadExecutionState(unsigned int flags)
{
    unsigned int previous = state;
    if (flags & ES_CONTINUOUS)
        state = flags;
    return previous;
}
