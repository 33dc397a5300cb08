/* Stand-in for twacm.dll, the voice box maker's C library, which is not to be had.
   The TW format is the maker's own, so this does no encoding: Wav2Tw writes the bytes
   of the data chunk of the RIFF/WAVE file i to the file o and returns 0; it returns
   non-zero and writes nothing when i is no RIFF/WAVE file with a data chunk or o can't
   be written. Built as libtwacm.so, which Mono loads for [DllImport("twacm.dll")]. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static unsigned long le32(const unsigned char *b)
{
    return b[0] | b[1] << 8 | b[2] << 16 | (unsigned long)b[3] << 24;
}

int Wav2Tw(const char *i, const char *o)
{
    unsigned char h[12];
    unsigned long n;
    char *data;
    FILE *in = fopen(i, "rb"), *out;
    int ret = 1;
    if (!in)
        return 1;
    if (fread(h, 1, 12, in) == 12 && !memcmp(h, "RIFF", 4) && !memcmp(h + 8, "WAVE", 4)) {
        while (fread(h, 1, 8, in) == 8) {
            n = le32(h + 4);
            if (memcmp(h, "data", 4)) {
                if (fseek(in, n + (n & 1), SEEK_CUR))
                    break;
                continue;
            }
            if ((data = malloc(n + 1)) && fread(data, 1, n, in) == n && (out = fopen(o, "wb"))) {
                ret = fwrite(data, 1, n, out) != n;
                ret |= fclose(out) != 0;
            }
            free(data);
            break;
        }
    }
    fclose(in);
    return ret;
}
