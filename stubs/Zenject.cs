// Stand-in for the Zenject library: the [Inject] attribute (the scene sets the marked fields itself).
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectAttribute : Attribute { }
}
