/*
 * Six display aspect ratios; the layout getters choose base sizes by it.
 */
namespace FphBase.Options
{
    public enum AspectRatio
    {
        ASPECT32,
        ASPECT43,
        ASPECT53,
        ASPECT169,
        ASPECT1610,
        ASPECT209
    }

}
