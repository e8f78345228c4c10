/* Stand-in for the global atom table and the named mutexes of Windows' kernel32.dll, which these
 * machines lack: libkernel32.so exports GlobalAddAtom, GlobalDeleteAtom and CreateMutexW as the
 * program declares them. String atoms are handed out from 0xC000 up, counted per name, and freed at
 * the last delete. A named mutex is a lock on a file of that name in /tmp (one per user, as Windows
 * keeps one per session), held until the process ends, so that another process asking for the same
 * name is told it exists already. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/file.h>
#include <unistd.h>

#define FIRST_ATOM 0xC000
#define MAX_ATOMS 0x4000

static uint16_t *names[MAX_ATOMS];
static int counts[MAX_ATOMS];

static int same(const uint16_t *a, const uint16_t *b)
{
    while (*a && *a == *b) { a++; b++; }
    return *a == *b;
}

uint16_t GlobalAddAtom(const uint16_t *name)
{
    int i, free_slot = -1;
    size_t len = 0;

    if (name == NULL || *name == 0)
        return 0;
    for (i = 0; i < MAX_ATOMS; i++) {
        if (counts[i] > 0 && same(names[i], name)) {
            counts[i]++;
            return (uint16_t)(FIRST_ATOM + i);
        }
        if (counts[i] == 0 && free_slot < 0)
            free_slot = i;
    }
    if (free_slot < 0)
        return 0;
    while (name[len]) len++;
    names[free_slot] = malloc((len + 1) * sizeof(uint16_t));
    for (i = 0; i <= (int)len; i++) names[free_slot][i] = name[i];
    counts[free_slot] = 1;
    return (uint16_t)(FIRST_ATOM + free_slot);
}

/* Returns 0 on success and the atom itself when there is no such atom, as Windows does. */
uint16_t GlobalDeleteAtom(uint16_t atom)
{
    int i = atom - FIRST_ATOM;

    if (atom < FIRST_ATOM || counts[i] == 0)
        return atom;
    if (--counts[i] == 0) {
        free(names[i]);
        names[i] = NULL;
    }
    return 0;
}

#define ERROR_ALREADY_EXISTS 183

intptr_t CreateMutexW(void *attributes, int initial_owner, const uint16_t *name)
{
    char path[300];
    int fd, n = snprintf(path, sizeof path, "/tmp/.mutex-%u-", (unsigned)getuid());

    (void)attributes;
    (void)initial_owner;
    for (; name && *name && n < (int)sizeof path - 1; name++)
        path[n++] = *name < 128 && *name != '/' ? (char)*name : '_';
    path[n] = 0;
    fd = open(path, O_RDWR | O_CREAT, 0666);
    if (fd < 0)
        return 0;
    errno = flock(fd, LOCK_EX | LOCK_NB) == 0 ? 0 : ERROR_ALREADY_EXISTS;
    return fd + 1;
}
