/*
 * The lock for async code that SqliteService keeps in a static field. SqliteService creates it
 * and takes it nowhere, so it offers no member yet.
 */
namespace elbero.Services.Helperes
{
    public sealed class AsyncLock
    {
    }
}
