/*
 * Gives delivery and pickup options explicit numbers; NoDelivery is 1 even though it is listed
 * last.
 */
namespace Zalrinor.Models
{
    public enum DeliveryStatus: int
    {
		OnlyPickup = 2,
		OnlyDelivery = 3,
		DeliveryAndPickup = 4,
		NoDelivery = 1
	}
}
