/*
 * Stand-in for kernel32.dll's WOW64 calls that FsRedirector imports: IsWow64Process,
 * Wow64DisableWow64FsRedirection and Wow64RevertWow64FsRedirection. This host has no
 * 32-on-64 layer, so no process runs under WOW64 and there is no redirection to switch.
 * Mono loads it as libkernel32.so from the folder of SELSANIXHelper.dll.
 */
typedef int BOOL;

BOOL IsWow64Process(void *hProcess, BOOL *wow64Process)
{
    (void)hProcess;
    *wow64Process = 0;
    return 1;
}

BOOL Wow64DisableWow64FsRedirection(void **oldValue)
{
    *oldValue = 0;
    return 1;
}

BOOL Wow64RevertWow64FsRedirection(void *oldValue)
{
    (void)oldValue;
    return 1;
}
