/*
 * Lists the orderings offered for sorting the project tree.
 */
namespace SolteLio.Projects
{
	public enum ProjectTreeSort
	{
		FileType,
		Name,
		BuildOrder
	}
}
