/* Stand-in for ISPProjectUnZipper.dll: the unpacker that UnZip.exe calls, written from its callers.
 *
 * UnZip unpacks a gzip stream, the packed source of a positioning plan table, into a text file.
 * The other entries read a packed project or unit: the 0xA4-byte project file header that
 * ProjectFileHeaderGenerator writes (ProjectFileHeaderLocation), the gzip stream at its ProjectStartPos
 * (0x98). The machine type is the int32 at 0, before Version (0x0C), where no header field lies; the
 * password is the project password, its length at 0x2D and its bytes, encrypted as the generator's
 * Encrypt does, at 0x2E. The stream is unpacked only when the password given matches (none given:
 * the length must be 0).
 * UnZip takes ANSI paths; the other entries take UTF-16 paths (CharSet.Unicode).
 * Under MONO_IOMAP, as in Mono's own file calls, a backslash in a path is a separator.
 */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* The few zlib calls used, declared here so that only the runtime library is needed. */
typedef void *gzFile;
extern gzFile gzdopen(int fd, const char *mode);
extern int gzread(gzFile file, void *buf, unsigned len);
extern int gzclose(gzFile file);

/* UTF-16 to UTF-8; the caller frees the result. */
static char *to_utf8(const uint16_t *s)
{
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* The path as Mono's file calls take it: backslashes become '/' under MONO_IOMAP (in place). */
static char *mapped(char *path)
{
    if (getenv("MONO_IOMAP"))
        for (char *p = path; *p; p++)
            if (*p == '\\') *p = '/';
    return path;
}

/* Inflates the gzip stream that starts at the current offset of fd into outPath; 1 on success. */
static int inflate_to(int fd, const char *outPath)
{
    gzFile gz = gzdopen(fd, "rb");
    if (!gz) { close(fd); return 0; }
    FILE *out = fopen(outPath, "wb");
    if (!out) { gzclose(gz); return 0; }
    char buf[16384];
    int n, ok = 1;
    while ((n = gzread(gz, buf, sizeof buf)) > 0)
        if (fwrite(buf, 1, (size_t)n, out) != (size_t)n) { ok = 0; break; }
    if (n < 0) ok = 0;
    fclose(out);
    gzclose(gz);
    if (!ok) remove(outPath);
    return ok;
}

/* Opens a packed project or unit and reads its header; the fd is left at the gzip stream. */
static int open_packed(const char *path, int32_t *machineType, char *password)
{
    int fd = open(path, O_RDONLY);
    if (fd < 0) return -1;
    unsigned char head[0xA4];
    if (read(fd, head, sizeof head) != sizeof head) { close(fd); return -1; }
    *machineType = (int32_t)(head[0] | head[1] << 8 | head[2] << 16 | (uint32_t)head[3] << 24);
    unsigned n = head[0x2D] < 0x10 ? head[0x2D] : 0x10;
    for (unsigned i = 0; i < n; i++)
        password[i] = (char)~(head[0x2E + i] - (i + 1)); /* the generator's Decrypt */
    password[n] = 0;
    uint32_t start = head[0x98] | head[0x99] << 8 | head[0x9A] << 16 | (uint32_t)head[0x9B] << 24;
    if (lseek(fd, start, SEEK_SET) != (off_t)start) { close(fd); return -1; }
    return fd;
}

static int unpack(const uint16_t *input, const uint16_t *output, const uint16_t *password)
{
    char *in = mapped(to_utf8(input)), *out = mapped(to_utf8(output)), *given = password ? to_utf8(password) : strdup("");
    char stored[256];
    int32_t machineType;
    int ok = 0;
    int fd = open_packed(in, &machineType, stored);
    if (fd >= 0) {
        if (strcmp(stored, given) == 0) ok = inflate_to(fd, out);
        else close(fd);
    }
    free(in); free(out); free(given);
    return ok;
}

void UnZip(const char *inputFileName, const char *outputFileName)
{
    char *in = mapped(strdup(inputFileName)), *out = mapped(strdup(outputFileName));
    int fd = open(in, O_RDONLY);
    if (fd >= 0) inflate_to(fd, out);
    free(in); free(out);
}

void UnZipISPProject(const uint16_t *inputFileName, const uint16_t *outputFileName)
{
    unpack(inputFileName, outputFileName, NULL);
}

int UnZipPou(const uint16_t *inputFileName, const uint16_t *outputFileName)
{
    return unpack(inputFileName, outputFileName, NULL);
}

int UnZipPouwithPassWord(const uint16_t *inputFileName, const uint16_t *outputFileName, const uint16_t *password)
{
    return unpack(inputFileName, outputFileName, password);
}

/* The machine type stored in a packed project or unit, or -1 when it cannot be read. */
int GetMachineType(const uint16_t *inputFileName)
{
    char *in = mapped(to_utf8(inputFileName));
    char stored[256];
    int32_t machineType;
    int fd = open_packed(in, &machineType, stored);
    free(in);
    if (fd < 0) return -1;
    close(fd);
    return machineType;
}
