// Stand-in for Unity's Localization package: the scripts import its namespace and call nothing in it.
namespace UnityEngine.Localization
{
}
