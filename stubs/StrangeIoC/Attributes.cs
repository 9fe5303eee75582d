// Replacement for StrangeIoC's injection attributes (the library is not available here).
using System;

/// <summary>Marks a property or field that the injector fills from the context's bindings.</summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class Inject : Attribute
{
}

/// <summary>Marks a method that the injector calls once all [Inject] members are filled.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PostConstruct : Attribute
{
}
