/*
 * Declares a public class with no fields, properties or methods.
 */
namespace Avocado.DependenciesVisualizer.Example.Core
{
    public class CoreExampleScript
    {
    }
}
