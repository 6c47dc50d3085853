/*
 * Types shared by an input layer: listeners that capture a new binding from a device, the kinds of
 * binding source, a pressed and released view of a control, sources that read a value or state
 * from a device, log messages with a severity, and layout options for on-screen touch controls
 * such as anchor point, sprite shape, and whether sizes are in percent or pixels.
 */
namespace InControl
{
    public interface BindingSourceListener
    {
        void Reset();
        BindingSource Listen(BindingListenOptions listenOptions, InputDevice device);
    }

    public enum BindingSourceType
    {
        None,
        DeviceBindingSource,
        KeyBindingSource,
        MouseBindingSource,
    }

    public interface IInputControl
    {
        bool HasChanged { get; }
        bool IsPressed { get; }
        bool WasPressed { get; }
        bool WasReleased { get; }
    }

    public interface InputControlSource
    {
        float GetValue(InputDevice inputDevice);
        bool GetState(InputDevice inputDevice);
    }

    public struct LogMessage
    {
        public string text;
        public LogMessageType type;
    }

    public enum LogMessageType
    {
        Info,
        Warning,
        Error,
    }

    public enum TouchControlAnchor
    {
        TopLeft,
        CenterLeft,
        BottomLeft,
        TopCenter,
        Center,
        BottomCenter,
        TopRight,
        CenterRight,
        BottomRight,
    }

    public enum TouchSpriteShape
    {
        Oval,
        Rectangle,
    }

    public enum TouchUnitType
    {
        Percent,
        Pixels,
    }
}
