/*
 * The start, like a platform head on a phone: builds the SQLite file's path in the user's data folder,
 * hands the phone's push token to the login, creates the App with that path on the phone stand-in and
 * plays the typed actions of the terminal (or of piped input, up to its end) on its touch screen.
 */
using System;
using System.IO;
using Dispositivo;

string carpeta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ALRIREL");
Directory.CreateDirectory(carpeta);
string rutaBD = Path.Combine(carpeta, "alrirel.db3");

using var telefono = new Telefono();
ALRIREL.Vista.Login.TokenMovil = telefono.TokenPush;
telefono.Iniciar(() => new ALRIREL.App(rutaBD));
if (!Console.IsInputRedirected)
    Console.WriteLine(Telefono.Ayuda + Environment.NewLine);
telefono.Consola(Console.In, Console.Out, Console.IsInputRedirected);
