/*
 * Empty base class that IPProperty and InformOptionProperty both derive from.
 */
namespace Solvaria.IPInformer.Fundamental
{
    public class PropertyBase
    {
    }
}
