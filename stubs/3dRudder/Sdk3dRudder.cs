// Stand-in for the 3dRudder SDK (ns3dRudder and its Unity Manager3dRudder): no 3dRudder is connected, so the SDK never finishes starting and no port is in use.
namespace ns3dRudder
{
    public enum Axes { LeftRight, ForwardBackward, UpDown, Rotation }
    public enum Status { InUse = 5, Error = 255 }
    public enum ErrorCode { Success, NotConnected }

    public interface IAxesParam
    {
    }

    public class SmoothMovement
    {
    }

    public class AxesValue
    {
        private readonly float[] values = new float[4];

        public float Get(Axes axis) { return values[(int)axis]; }
        internal void Clear() { System.Array.Clear(values, 0, values.Length); }
    }

    public static class Sdk3dRudder
    {
        public static Status GetStatus(uint portNumber) { return Status.Error; }

        public static ErrorCode GetAxes(uint portNumber, IAxesParam axesParam, AxesValue axesValue)
        {
            axesValue?.Clear();
            return ErrorCode.NotConnected;
        }
    }
}

public class Manager3dRudder
{
    public static Manager3dRudder Instance { get; } = new Manager3dRudder();

    public bool IsInitialized { get { return false; } }
}
