/*
 * Selectors for which list items an action covers, by selection or result.
 */
namespace FastMailVerifier
{
    public enum ItemTypeEnum
    {
        All,
        Selected,
        Bad,
        Good,
        Unverified,
        Unknown,
        Broken,
        More,
        // SaveFormat's "every item".
        Null
    }
}
