/*
 * Kinds of edit recorded for a scan; the tests pass and compare them as int values.
 */
namespace DorneLio
{
    public enum enumScanActions
    {
        Rotate,
        Crop,
        Adjust,
        Deskew
    }
}
