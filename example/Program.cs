// Prints what WebService.Query returns: dotnet run --project example -- SERIAL FIELD
System.Console.WriteLine(MelmeRia.WebService.Query(args[0], args[1]));
