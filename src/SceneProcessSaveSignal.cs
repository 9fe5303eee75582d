/*
 * Declares a parameterless StrangeIoC signal that code can inject and dispatch.
 */
using strange.extensions.signal.impl;

public class SceneProcessSaveSignal : Signal {}
