// Stand-in for the PDF viewer's namespace (not the viewer itself): CameraController only names
// the namespace, and a namespace is seen from another assembly only when it holds a type.
namespace Paroxe.PdfRenderer.Internal.Viewer
{
    internal class Placeholder { }
}
