namespace LanleDor.Net
{
    public static class NetUtils
    {
        /// <summary>
        /// A port is valid from 1 to 65535.
        /// </summary>
        public static bool IsPortValid(int port)
        {
            return port >= 1 && port <= 65535;
        }
    }
}
