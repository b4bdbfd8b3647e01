/// <summary>
/// Callback takes no arguments; EventListenerDelegate receives one EventData.
/// </summary>
public delegate void Callback();
public delegate void EventListenerDelegate(EventData evt);
