/*
 * Empty concrete subclass of TextRecoAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class TextRecoBehaviour : TextRecoAbstractBehaviour
    {

    }
}
