/*
 * Sequential layout packed to 4 bytes so the struct can be marshalled to native code, with strings
 * following CharSet.Auto.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
public struct BROWSEINFO
{
    public IntPtr hWndOwner;
    public int pIDLRoot;
    public string pszDisplayName;
    public string lpszTitle;
    public int ulFlags;
    public int lpfnCallback;
    public int lParam;
    public int iImage;
}
