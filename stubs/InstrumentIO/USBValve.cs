// Stand-in for the driver of the USB valve of the CE final tests (part 032), a device this
// machine lacks: it connects at once and keeps the valve's state.
public class USBValve
{
    public bool Connected { get; private set; }

    public bool Active { get; private set; }

    public bool Connect()
    {
        Connected = true;
        return true;
    }

    public void Activate()
    {
        Active = true;
    }

    public void Deactivate()
    {
        Active = false;
    }

    public void Disconnect()
    {
        Connected = false;
    }
}
