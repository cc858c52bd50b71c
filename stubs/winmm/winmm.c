/*
 * Stand-in for winmm.dll's PlaySound, written from 010_PalmVeinLib's call
 * PlaySound(fileName, 0, SND_FILENAME). There is no sound device here: the named file is opened
 * and checked to be a RIFF/WAVE sound; TRUE (1) when it is one (it "played"), FALSE (0) otherwise,
 * as PlaySound answers for a file it cannot play.
 */
#include <stdio.h>
#include <string.h>

#define SND_FILENAME 0x00020000

int PlaySound(const char *name, int module, int flags)
{
    unsigned char head[12];
    (void)module;
    if (!name || !(flags & SND_FILENAME)) return 0;
    FILE *f = fopen(name, "rb");
    if (!f) return 0;
    size_t n = fread(head, 1, sizeof head, f);
    fclose(f);
    return n == sizeof head && !memcmp(head, "RIFF", 4) && !memcmp(head + 8, "WAVE", 4);
}
