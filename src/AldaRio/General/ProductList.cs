/*
 * ScriptableObject asset holding a product array, creatable from the Unity Create menu.
 */
using UnityEngine;

namespace AldaRio.General {
[CreateAssetMenu]
public class ProductList : ScriptableObject {
	public Product[] Products;
}
}
