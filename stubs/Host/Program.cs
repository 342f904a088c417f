/*
 * Stand-in for the Android device: starts the app on this machine.
 */
namespace elbero.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
