/*
 * Delegate type for a parameterless method returning nothing.
 */
namespace Torrimex.Navsuite.RadarServer
{
    public delegate void PowerOnActionDelegate();
}
