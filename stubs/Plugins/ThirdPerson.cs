// Stand-in for Unity Standard Assets' third-person character namespace: the scripts only import it.
namespace UnityStandardAssets.Characters.ThirdPerson
{
	// Placeholder: a namespace needs a type in it so `using UnityStandardAssets.Characters.ThirdPerson;` compiles.
	internal static class ThirdPersonNamespacePlaceholder { }
}
