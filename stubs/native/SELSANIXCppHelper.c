/*
 * Stand-in for SELSANIXCppHelper.dll's SetLmsServiceThurVistaFirewall, which adds the
 * Windows Firewall rule for the program whose UTF-16 path it is given (Intel's LMS.exe).
 * This host has no Windows Firewall: the call takes the path and reports success (0);
 * without a path it fails (1). Mono loads it as libSELSANIXCppHelper.so from the folder
 * of SELSANIXHelper.dll.
 */
#include <stdint.h>

int SetLmsServiceThurVistaFirewall(const uint16_t *lmsImage)
{
    return (lmsImage == 0 || lmsImage[0] == 0) ? 1 : 0;
}
