using System;

namespace WelriRia.Clients;

/// <include file="../../docs/Microsoft.Maui.Resource/Resource.xml" path="Type[@Name='Resource']/Docs/*" />
public partial class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant
{
}
