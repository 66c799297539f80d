// Эти пространства имён подключают файлы 003_ClientControlPanelViewModelsSect (LaborCostsViewModel) и
// 010_ClientProjectControl (DialogCreateMultipleKitChangesViewModel), не беря из них ни одного типа; логика проектов,
// заявлений, истории, комплектов и замечаний находится в CoreLogicC.MainServer. Пространство имён сборки видно
// другим сборкам, только если в нём есть открытый тип, поэтому в каждом объявлен пустой маркер.

namespace CoreLogicC.ProjectLogicNamespace
{
	public static class NamespaceMarker { }
}

namespace CoreLogicC.ClaimRelationsLogicNamespace
{
	public static class NamespaceMarker { }
}

namespace CoreLogicC.ProjectHistoryLogicNamespace
{
	public static class NamespaceMarker { }
}

namespace CoreLogicC.Sources.ProjectObjects.Kit
{
	public static class NamespaceMarker { }
}

namespace CoreLogicC.Sources.ProjectObjects.Remark
{
	public static class NamespaceMarker { }
}
