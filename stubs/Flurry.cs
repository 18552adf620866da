// Stand-in for the Flurry ad SDK: the two namespaces that appListExit and appListLoadGame import.
// Nothing in them is called, so they are empty.
namespace com.flurry.android { }
namespace com.flurry.android.impl.ads { }
