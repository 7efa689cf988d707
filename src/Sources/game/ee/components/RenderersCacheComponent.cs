/*
 * Entity component that caches an array of Unity renderers and is looked up through its static
 * type index.
 */
using ni.ee;
using UnityEngine;

namespace Sources.game.ee.components
{
    public class RenderersCacheComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(RenderersCacheComponent)).getIndex();
        public Renderer[] myRenderers;
        public RenderersCacheComponent() {}
    }
}
