/* Stand-in for App's two user32.dll calls, which don't exist off Windows. */
int RegisterWindowMessageW(const unsigned short *name)
{
    unsigned hash = 0;
    while (*name) hash = hash * 31 + *name++;
    return 0xC000 + hash % 0x4000;
}

/* No other process's window can be reached here. */
int PostMessage(void *window, int message, void *w, void *l)
{
    return 0;
}
