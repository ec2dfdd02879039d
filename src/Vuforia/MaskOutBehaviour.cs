using UnityEngine;

namespace Vuforia
{
    public class MaskOutBehaviour : MaskOutAbstractBehaviour
    {

        /// <summary>
        /// replaces the normal visibility testing with a direct QCARRuntimeUtilities
        /// check. On start we are not guaranteed to already have AR running, and only
        /// after that do we have correct visibilities available
        /// </summary>
        void Start()
        {
            // When AR is off, the renderer keeps its own materials.
            if (QCARRuntimeUtilities.IsQCAREnabled())
            {
                Renderer component = GetComponent<Renderer>();
                // Assumes a Renderer on this object. Only the material count is used here.
                int dim = component.materials.Length;

                if (dim == 1)
                {
                    component.sharedMaterial = maskMaterial;
                }
                else
                {
                    // Every slot gets the mask material, so no submesh keeps its original
                    // material.
                    Material[] materials = new Material[dim];
                    for (int i = 0; i < dim; i++)
                    {
                        materials[i] = maskMaterial;
                    }
                    component.sharedMaterials = materials;
                }
            }
        }
    }
}
