// Namespaces that using lines name but that hold no types of their own.
namespace FendaTo.Common.DependencyInjection { }
namespace FendaTo.Common.Collections { }
namespace FendaTo.Common.Beta { }
namespace FendaTo.TextQuest.Configurations { }
