using AwesomeEngine.Props.Vehicles.BaseVehicle.Components;

namespace AwesomeEngine.Props.Vehicles.Car
{
	/// <summary>
	/// A car's damage, as VehicleDamage does it.
	/// </summary>
	public class CarDamage : VehicleDamage
	{
	}
}
