/*
 * Empty concrete subclass of WordAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class WordBehaviour : WordAbstractBehaviour
    {

    }
}
