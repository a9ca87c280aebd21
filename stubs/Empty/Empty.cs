// Stand-in for the namespaces Anima2D, Duality and Audio, which files import but never use.
namespace Anima2D { internal class Anima2DPlaceholder { } }
namespace Duality { internal class DualityPlaceholder { } }
namespace Audio { internal class AudioPlaceholder { } }
