/*
 * Supplies the file path where the SQLite database is kept.
 */
namespace elbero.Core.Services.Sqlite
{
	public interface IPathService
	{
        string GetDatabasePath();
	}
}
