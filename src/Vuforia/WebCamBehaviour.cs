/*
 * Empty concrete subclass of WebCamAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class WebCamBehaviour : WebCamAbstractBehaviour
    {

    }
}
