// Stand-in for the uniSWF namespaces that the game imports but uses nothing from.
// A namespace seen from another assembly exists only through a type in it, hence the markers.
namespace pumpkin
{
	static class NamespaceMarker { }
}

namespace pumpkin.text
{
	static class NamespaceMarker { }
}

namespace pumpkin.geom
{
	static class NamespaceMarker { }
}

namespace pumpkin.events
{
	static class NamespaceMarker { }
}
