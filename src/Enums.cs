/// <summary>
/// Enumerates bag items, craftable things, weapons (with None), and OptionsMeasure levels.
/// </summary>
public enum Item { Log, Stone, Stick, Leaf }

public enum Craftable { Cabin, Fence, Wall, Fire }

public enum Weapon { None, Axe, Machete, PickAxe }

public enum OptionsMeasure { VLow, Low, Medium, High, Ultra }
