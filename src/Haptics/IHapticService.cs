/*
 * Abstracts a parameterless vibrate call so shared code can request haptic feedback.
 */
namespace Zalrinor.Haptics
{
    public interface IHapticService
    {
        void Vibrate();
    }
}
