/*
 * Screen brightness control: set by a factor, force full, or return to automatic.
 */
namespace AppDomain.Interfaces
{
    public interface IBrightnessService
    {
        void SetBrightness(float factor);

        void SetFullBrightness();
        void SetAutoBrightness();
    }
}
