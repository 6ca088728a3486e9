// Os testes usam o motor stand-in, que guarda estado estático: rodam um de cada vez.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
