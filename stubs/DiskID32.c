/*
 * Stand-in for the Windows library DiskID32.dll, which reads the model and serial of the disk
 * from its driver. This one reads them from /sys/block (or the folder that SYS_BLOCK names):
 * the first disk, in name order, that has a serial file.
 * Returns 0 on success and 1 when no disk has a serial; both buffers hold 31 bytes.
 */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static int read_field(const char *path, unsigned char *buffer)
{
    FILE *file = fopen(path, "rb");
    if (file == NULL) return 0;
    memset(buffer, 0, 31);
    fread(buffer, 1, 31, file);
    fclose(file);
    return 1;
}

long DiskID32(unsigned char *model, unsigned char *id)
{
    const char *folder = getenv("SYS_BLOCK");
    struct dirent **disks;
    char path[4096];
    long result = 1;
    int count, i, found;

    if (folder == NULL) folder = "/sys/block";
    count = scandir(folder, &disks, NULL, alphasort);
    for (i = 0; i < count; i++)
    {
        if (result == 1 && disks[i]->d_name[0] != '.')
        {
            snprintf(path, sizeof path, "%s/%s/serial", folder, disks[i]->d_name);
            found = read_field(path, id);
            if (!found)
            {
                snprintf(path, sizeof path, "%s/%s/device/serial", folder, disks[i]->d_name);
                found = read_field(path, id);
            }
            if (found)
            {
                memset(model, 0, 31);
                snprintf(path, sizeof path, "%s/%s/device/model", folder, disks[i]->d_name);
                read_field(path, model);
                result = 0;
            }
        }
        free(disks[i]);
    }
    if (count >= 0) free(disks);
    return result;
}
