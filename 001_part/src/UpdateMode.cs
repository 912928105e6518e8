/// <summary>
/// How a cheek changes the layout: it changes wall, is added or removed, in a corner or not.
/// </summary>
public enum UpdateMode { Transition, Add, Remove, AddAngle, RemoveAngle }
