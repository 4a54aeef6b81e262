// Stand-in for the car-controller asset's settings (RCC_Settings): it holds the steering choice
// the level sets; no car controller runs here to read it.
public class RCC_Settings
{
    public static RCC_Settings instance = new RCC_Settings();

    public bool useAccelerometerForSteering;
    public bool useSteeringWheelForSteering;
}
