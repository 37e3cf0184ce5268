/*
 * Stand-in for the device maker's native encryption library libfuze.dll, which can't be had here.
 * It exports the twelve functions that libfuze_clr imports by ordinal (the symbols are renamed to
 * "#1".."#12" by the Makefile) and does real work: two independent contexts (encrypt, decrypt), each
 * with its own random connection parameter made at Create and a peer key given to Connect, and a
 * keyed stream cipher with a checksum, so that a file encrypted after enc.Connect(k) comes back only
 * after dec.Connect(k). Every call that cannot do its work returns false (0).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <time.h>

#define MAGIC "FZ1"

struct context {
    int created;
    int connected;
    char parameter[33];
    char key[256];
};

static struct context contexts[2]; /* [0] decrypt, [1] encrypt */

static struct context *ctx(int encrypt) { return &contexts[encrypt ? 1 : 0]; }

static uint64_t hash(const unsigned char *p, size_t n, uint64_t h) {
    for (size_t i = 0; i < n; i++) { h ^= p[i]; h *= 0x100000001b3ULL; }
    return h;
}

/* xor the buffer with a keystream seeded by the key */
static void crypt(const char *key, unsigned char *p, size_t n) {
    uint64_t s = hash((const unsigned char *)key, strlen(key), 0xcbf29ce484222325ULL) | 1;
    for (size_t i = 0; i < n; i++) {
        s ^= s << 13; s ^= s >> 7; s ^= s << 17;
        p[i] ^= (unsigned char)(s >> 24);
    }
}

static unsigned char *read_all(const char *path, size_t *n) {
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *p = malloc(len > 0 ? len : 1);
    if (p && fread(p, 1, len, f) != (size_t)len) { free(p); p = NULL; }
    fclose(f);
    *n = (size_t)len;
    return p;
}

static int write_all(const char *path, const unsigned char *p, size_t n) {
    FILE *f = path ? fopen(path, "wb") : NULL;
    if (!f) return 0;
    int ok = fwrite(p, 1, n, f) == n;
    return fclose(f) == 0 && ok;
}

/* MAGIC, 8-byte keyed checksum of the plain bytes, then the encrypted bytes */
static int encrypt_to(const unsigned char *plain, size_t n, const char *target) {
    struct context *c = ctx(1);
    if (!c->connected || (!plain && n)) return 0;
    unsigned char *out = malloc(n + 11);
    if (!out) return 0;
    uint64_t sum = hash(plain, n, hash((const unsigned char *)c->key, strlen(c->key), 0xcbf29ce484222325ULL));
    memcpy(out, MAGIC, 3);
    memcpy(out + 3, &sum, 8);
    if (n) memcpy(out + 11, plain, n);
    crypt(c->key, out + 11, n);
    int ok = write_all(target, out, n + 11);
    free(out);
    return ok;
}

/* gives the plain bytes (in place of the file's) and their length, or NULL */
static unsigned char *decrypt_from(const char *source, size_t *n) {
    struct context *c = ctx(0);
    size_t len;
    unsigned char *p = c->connected ? read_all(source, &len) : NULL;
    if (!p) return NULL;
    uint64_t sum;
    if (len < 11 || memcmp(p, MAGIC, 3) != 0) { free(p); return NULL; }
    memcpy(&sum, p + 3, 8);
    *n = len - 11;
    memmove(p, p + 11, *n);
    crypt(c->key, p, *n);
    if (hash(p, *n, hash((const unsigned char *)c->key, strlen(c->key), 0xcbf29ce484222325ULL)) != sum) { free(p); return NULL; }
    return p;
}

int fz_Create(int encrypt) {
    struct context *c = ctx(encrypt);
    static unsigned seeded;
    if (!seeded) { seeded = 1; srand((unsigned)time(NULL) ^ (unsigned)clock()); }
    memset(c, 0, sizeof *c);
    for (int i = 0; i < 32; i++) c->parameter[i] = "0123456789ABCDEF"[rand() % 16];
    c->created = 1;
    return 1;
}

int fz_IsCreated(int encrypt) { return ctx(encrypt)->created; }

int fz_Destory(int encrypt) {
    struct context *c = ctx(encrypt);
    int was = c->created;
    memset(c, 0, sizeof *c);
    return was;
}

const char *fz_GetConnectionParameter(int encrypt) { return ctx(encrypt)->parameter; }

int fz_Connect(int encrypt, const char *parameter) {
    struct context *c = ctx(encrypt);
    if (!c->created || !parameter || !*parameter || strlen(parameter) >= sizeof c->key) return 0;
    strcpy(c->key, parameter);
    c->connected = 1;
    return 1;
}

int fz_IsConnected(int encrypt) { return ctx(encrypt)->connected; }

int fz_EncryptFile(const char *path) {
    size_t n;
    unsigned char *p = ctx(1)->connected ? read_all(path, &n) : NULL;
    if (!p) return 0;
    int ok = encrypt_to(p, n, path);
    free(p);
    return ok;
}

int fz_EncryptStreamToFile(const unsigned char *buffer, unsigned length, const char *target) {
    return encrypt_to(buffer, length, target);
}

int fz_DecryptFile(const char *path) {
    size_t n;
    unsigned char *p = decrypt_from(path, &n);
    if (!p) return 0;
    int ok = write_all(path, p, n);
    free(p);
    return ok;
}

int fz_DecryptFileToStream(const char *source, unsigned char *buffer, unsigned max, unsigned *real) {
    size_t n;
    unsigned char *p = decrypt_from(source, &n);
    if (!p) return 0;
    *real = (unsigned)n;
    int ok = buffer == NULL || n <= max;
    if (buffer && ok) memcpy(buffer, p, n);
    free(p);
    return ok;
}

void fz_Clear(int encrypt) {
    struct context *c = ctx(encrypt);
    c->connected = 0;
    memset(c->key, 0, sizeof c->key);
}

const char *fz_GetVersion(void) { return "libfuze stand-in 1.0"; }
