/*
 * Stand-in for inpout32.dll (parallel-port output that drives the terminal's LEDs and relay),
 * written from 010_PalmVeinLib's call Out32(port, value). There is no port here: each write is
 * kept as the port's current value and, when INPOUT32_LOG names a file, appended to it as
 * "port value" so a run can follow the LED/relay states.
 */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

static uint16_t ports[65536];

void Out32(int16_t port, int16_t value)
{
    const char *log = getenv("INPOUT32_LOG");
    ports[(uint16_t)port] = (uint16_t)value;
    if (log && *log) {
        FILE *f = fopen(log, "a");
        if (f) {
            fprintf(f, "%u %u\n", (unsigned)(uint16_t)port, (unsigned)ports[(uint16_t)port]);
            fclose(f);
        }
    }
}
