using AwesomeEngine.Props.Vehicles.BaseVehicle.Components;

namespace AwesomeEngine.Props.Vehicles.Car
{
	/// <summary>
	/// A car's visuals, as VehicleVisuals does them.
	/// </summary>
	public class CarVisuals : VehicleVisuals
	{
	}
}
