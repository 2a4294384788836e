/* Stand-in for Windows Installer's msi.dll, loaded by Mono as libmsi.so from PelroVo.dll's folder.
   MsiGetProductInfo answers InstallLocation with the folder this library was loaded from: the product
   counts as installed where its files are. Any other property gets no answer. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>

unsigned int MsiGetProductInfo( const char *product, const char *property, char *value, int *length)
{
	Dl_info info;
	if ( strcmp( property, "InstallLocation") != 0 || !dladdr( (void *) MsiGetProductInfo, &info))
		return 1608; /* ERROR_UNKNOWN_PROPERTY */
	const char *slash = strrchr( info.dli_fname, '/');
	int n = slash ? (int) ( slash - info.dli_fname) : 0;
	if ( n >= *length)
	{
		*length = n;
		return 234; /* ERROR_MORE_DATA */
	}
	memcpy( value, info.dli_fname, n);
	value[n] = 0;
	*length = n;
	return 0;
}
