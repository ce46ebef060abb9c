namespace Core.Service
{
    /// <summary>
    /// Base type for the game's named services, which the game starts, updates and stops.
    /// </summary>
    public abstract class GameService
    {
        protected GameService(string serviceName, bool startNow)
        {
            if (startNow)
            {
                Start();
            }
        }

        public abstract void Start();

        public abstract void Update();

        public abstract void Stop();
    }
}
