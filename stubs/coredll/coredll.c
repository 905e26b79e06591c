/* Stand-in for coredll.dll, the Pocket PC's kernel library, built as libcoredll.so beside
 * SongBook.exe. There is no device power manager here: each call SongBook makes is reported
 * with its arguments on standard error. */
#include <stdio.h>
#include <stdint.h>

static const char *power_state(int state)
{
    static const char *names[] = { "D0", "LowPower", "Standby", "Sleep", "Off" };
    if (state == -1)
        return "Unspecified";
    return state >= 0 && state <= 4 ? names[state] : "other";
}

void SystemIdleTimerReset(void)
{
    fprintf(stderr, "device: SystemIdleTimerReset()\n");
}

/* Each requirement gets a handle of its own, a number counted from 1. */
void *SetPowerRequirement(const char *device, int state, uint32_t flags, const char *name, uint64_t reserved)
{
    static uintptr_t requirements = 0;
    requirements++;
    fprintf(stderr, "device: SetPowerRequirement(%s, %s, 0x%x, %s, %llu) = %lu\n", device ? device : "null",
            power_state(state), flags, name ? name : "null", (unsigned long long)reserved, (unsigned long)requirements);
    return (void *)requirements;
}

uint32_t ReleasePowerRequirement(void *requirement)
{
    fprintf(stderr, "device: ReleasePowerRequirement(%lu)\n", (unsigned long)(uintptr_t)requirement);
    return 0;
}

void SetDevicePower(const char *device, int flags, int state)
{
    fprintf(stderr, "device: SetDevicePower(%s, 0x%x, %s)\n", device ? device : "null", flags, power_state(state));
}
