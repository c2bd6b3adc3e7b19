/// <summary>
/// Who drives a car: an index into CarFactory's drivers.
/// </summary>
public enum DriverTypes
{
    Player = 0
}
