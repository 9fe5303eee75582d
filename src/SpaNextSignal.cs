/*
 * A signal that carries a spa category and adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpaNextSignal : strange.extensions.signal.impl.Signal<SpaCategory>
{

}
