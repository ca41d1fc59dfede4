namespace UniPool
{
    /// <summary>
    /// What a PoolInstance knows of the pool that made it.
    /// </summary>
    internal interface IPool
    {
        void Release(PoolInstance instance);
    }
}
