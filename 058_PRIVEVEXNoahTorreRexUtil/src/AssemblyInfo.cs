using System;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows;

// Allgemeine Informationen über eine Assembly werden über die folgenden 
// Attribute gesteuert. Ändern Sie diese Attributwerte, um die Informationen zu ändern,
// die einer Assembly zugeordnet sind.
[assembly: AssemblyTitle("TorreRex - Verwaltung")]
[assembly: AssemblyDescription("Ein kleines Programm für den Service, um die LogDateien auf dem Server oder Client zusammenzuzippen und zu versenden. Ausserdem kann man den DebugLevel für einzelne Komponenten setzen.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("TorreRexUtil.2.0.34")]
[assembly: AssemblyCopyright("Copyright © PRIVEVEX PelviDex 2015")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("2.0.0.0")]
[assembly: AssemblyFileVersion("2.0.0.34")]

[assembly: ComVisible(false)]

//Um mit der Erstellung lokalisierbarer Anwendungen zu beginnen, legen Sie 
//<UICulture>CultureYouAreCodingWith</UICulture> in der .csproj-Datei
//in <PropertyGroup> fest. Wenn Sie in den Quelldateien in Datei "de-DE" verwenden.  Legen Sie anschließend die UICulture-Einstellung auf "de-DE" in der .csproj-Datei 
//fest und setzen Sie die NeutralResourceLanguage-Zeile weiter unten auf dieselbe 
//Einstellung. Aktualisieren Sie auch die "de-DE".xml.

[assembly: NeutralResourcesLanguage("de-DE", UltimateResourceFallbackLocation.MainAssembly)]
//(Die Position, in der Ressourcen mit für das jeweilige Design spezifischen
//Informationen abgerufen werden, gibt an.)
