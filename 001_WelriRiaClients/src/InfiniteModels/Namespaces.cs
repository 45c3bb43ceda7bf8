// Namespaces the app's files import that hold no type of their own.
namespace WelriRia.Models.Enum { }
namespace WelriRia.Models.DSPTemplates { }
namespace WelriRia.Models.DspTemplates { }
namespace WelriRia.Clients.InfiniteModels.CodeCompile { }
namespace WelriRia.Clients.InfiniteModels.Views { }
namespace WelriRia.Clients.InfiniteModels.WebProtocol.Command.Engines { }
namespace WelriRia.Clients.Core.InfiniteModules { }
