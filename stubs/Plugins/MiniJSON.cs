// Stand-in for the MiniJSON plug-in: the scripts only name its namespace.
namespace MiniJSON
{
}
