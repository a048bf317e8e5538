/* Stand-in for the Windows port-I/O library inpout32.dll and the PC speaker behind it.
 * It keeps the 64K I/O ports in memory and models the speaker's timer: after 0xB6 on port 0x43
 * the writes to port 0x42 alternate the divisor's low and high bytes, and bits 0 and 1 of
 * port 0x61 switch the tone on and off. Each change is reported as one line on standard error,
 * and also appended to the file named by INPOUT32_LOG when that is set. */
#include <stdio.h>
#include <stdlib.h>

static unsigned char ports[65536];
static unsigned divisor, low_byte;
static int high_byte_next;

static void report(const char *line)
{
    const char *log = getenv("INPOUT32_LOG");
    fprintf(stderr, "%s\n", line);
    if (log != NULL) {
        FILE *f = fopen(log, "a");
        if (f != NULL) {
            fprintf(f, "%s\n", line);
            fclose(f);
        }
    }
}

void Out32(short port, short data)
{
    unsigned p = (unsigned short)port;
    unsigned char value = (unsigned char)data;
    unsigned char before = ports[p];
    char line[64];

    ports[p] = value;
    if (p == 0x43 && value == 0xB6) {
        high_byte_next = 0;
    } else if (p == 0x42) {
        if (high_byte_next)
            divisor = low_byte | (unsigned)value << 8;
        else
            low_byte = value;
        high_byte_next = !high_byte_next;
    } else if (p == 0x61 && (before & 3) != 3 && (value & 3) == 3) {
        snprintf(line, sizeof line, "tone %u Hz", divisor ? 1193180 / divisor : 0);
        report(line);
    } else if (p == 0x61 && (before & 3) == 3 && (value & 3) != 3) {
        report("silence");
    }
}

int Inp32(short port)
{
    return ports[(unsigned short)port];
}
