/*
 * Flick directions; None is 0, the default value of an unset field.
 */
namespace SelnolixInput
{
public enum FlickDirection  {
        None,
        Left,
        Up,
        Right,
        Down
}
}
