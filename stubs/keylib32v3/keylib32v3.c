/*
 * Stand-in for keylib32v3.dll, the native licence library that 008 CommonUtil/WELVOLIALicensMgr.cs
 * (and 039 LicensMgr.cs) call through P/Invoke. The real library is not available; this one holds
 * no licence and refuses every call: no licence file opens, every handle counts as expired with no
 * days left, and no licence variable can be read. Mono loads it as libkeylib32v3.so.
 */

#define PP_REFUSED 1

int pp_eztrial1(const char *filename, const char *password, int *errorcode, int *lfhandle)
{
    *errorcode = PP_REFUSED;
    *lfhandle = 0;
    return PP_REFUSED;
}

int pp_lfclose(int handle)
{
    return 0;
}

int pp_expired(int handle)
{
    return PP_REFUSED;
}

int pp_valdate(int handle)
{
    return PP_REFUSED;
}

int pp_daysleft(int handle, int *daysLeft)
{
    *daysLeft = 0;
    return PP_REFUSED;
}

int pp_getvarchar(int handle, int varNo, char *buffer)
{
    return PP_REFUSED;
}

int pp_getvarnum(int handle, int varNo, int *value)
{
    return PP_REFUSED;
}

int pp_getvardate(int handle, int varNo, int *monthHours, int *dayMinutes, int *yearSeconds)
{
    return PP_REFUSED;
}
