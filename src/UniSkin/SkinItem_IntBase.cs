namespace UniSkin
{
    /// <summary>
    /// A skin item whose value is an int.
    /// </summary>
    public abstract class SkinItem_IntBase : SkinItemBase
    {
        /// <summary>
        /// The item's int; index and count pick among several values (0, 1: the first and only).
        /// </summary>
        public abstract int GetInt(int index = 0, int count = 1);
    }
}
