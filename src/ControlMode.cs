/// <summary>
/// Two control schemes numbered from 1, so the default value 0 matches neither of them.
/// </summary>
public enum ControlMode { simple = 1, touch = 2 };
