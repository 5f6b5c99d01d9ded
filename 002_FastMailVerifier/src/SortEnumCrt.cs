/*
 * Sort criteria; smtp starts at 1, so res is 2, com 3, dom 4.
 */
namespace FastMailVerifier
{
    public enum SortEnumCrt
    {
        smtp = 1,
        res,com,dom
    }
}
