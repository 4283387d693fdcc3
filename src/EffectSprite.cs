/// <summary>
/// Two values, UISingleSpriteOnUI and UIBoardSpriteOnUI; the first is default.
/// </summary>
public enum EffectSprite
{
    UISingleSpriteOnUI,
    UIBoardSpriteOnUI
}
