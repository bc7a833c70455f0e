/// <summary>
/// Tags for Logger messages, written in brackets before each message's text.
/// </summary>
public enum LogChannels
{
    Steam
}
