using System;
   
   /// If the managed code in a shared library is called by Unity as a result of some Unity event or action (for example,
   /// if you use a managed script to detect collisions) instead of being explicitly called using a "wrapper" C function,
   /// and it passes a delegate to a native function, then you MUST add a MonoPInvokeCallback attribute to each function
   /// that will be called from native code that you pass a delegate to.
   /// Failure to do so will result in a crash if you are building for IL2CPP, and generally just will not work on any
   /// platform, even if you're not using IL2CPP (although it just might work in the Editor). 
   /// The method you add the attribute to must be static and have the attribute 
   /// [MonoPInvokeCallback(typeof(DelegateType))], where DelegateType is the type of the delegate you are passing.
   /// Because Mono is expecting one or two parameters (depending on context) that it will ignore, you must define your 
   /// callback with one of two signatures - either only the expected parameters, or the expected parameters along with 
   /// a void * as the first parameter. Methods with these signatures should work:
   /// [MonoPInvokeCallback(typeof(DelegateType))]
   /// static private string MethodWithNoObject(int expected1, bool expected2)
   /// [MonoPInvokeCallback(typeof(DelegateType))]
   /// static private int MethodWithObject(IntPtr ignored, int expected1, bool expected2)
   
   public sealed class MonoPInvokeCallbackAttribute : System.Attribute
   {
      public MonoPInvokeCallbackAttribute(Type type) {}
}
