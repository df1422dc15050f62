/* Stand-in for the Windows shell calls of the Demo's folderBrowserFrm (shell32 SHGetFileInfo,
   user32 DestroyIcon), which Mono has nowhere to send. The build compiles this file into
   Bin/libshell32.so and Bin/libUser32.so, the names Mono tries for "shell32.dll" and "User32.dll".
   It reports "no shell info", so the form takes its own no-icon path. */

/* SHGetFileInfo: returns 0 (no info) and leaves the caller's SHFILEINFO as it was. */
void *SHGetFileInfo(const char *path, unsigned int attributes, void *info, unsigned int infoSize,
	unsigned int flags)
{
	return 0;
}

/* DestroyIcon: there is never an icon to destroy; returns 0 (FALSE). */
int DestroyIcon(void *icon)
{
	return 0;
}
