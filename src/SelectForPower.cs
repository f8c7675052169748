// Delegados de los poderes que piden elegir un gatito (BurnKitten, Lianas, Mud).

/// <summary>
/// Indica si un gatito se puede elegir como objetivo del poder.
/// </summary>
public delegate bool SelectForPowerFilter(Kitten kitten);

/// <summary>
/// Aplica el poder al gatito elegido.
/// </summary>
public delegate void SelectForPowerAction(Kitten kitten);
