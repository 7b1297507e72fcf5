/// <summary>
/// The two places the camera can show: the camp or the jungle.
/// </summary>
public enum CameraLocation
{
	CAMP,
	JUNGLE
}
