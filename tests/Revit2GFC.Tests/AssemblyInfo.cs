using Xunit;

// The add-in keeps its session (document, storeys, schemas) in static state, as in Revit.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
