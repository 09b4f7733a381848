/// <summary>
/// Parameterless delegate type with no return value, fitting any void method without arguments.
/// </summary>
public delegate void TimerHandle();
