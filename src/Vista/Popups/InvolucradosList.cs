/*
 * Holds one selectable list row for a person: the shown name is always built from the attached
 * Negocio.Persona, while ticking the row raises change notices for bound views.
 */
using Rg.Plugins.Popup.Pages;
using System.ComponentModel;

namespace ALRIREL.Vista.Popups
{
    public class InvolucradosList : INotifyPropertyChanged
    {
            private string _Nombre;
            private bool _isChecked;
            private Negocio.Persona persona;
            public string Nombre
            {
                get
                {
                    // Ignores _Nombre and any value passed to the setter; for example nombres
                    // "Ana", apPaterno "Ruiz" and apMaterno "Soto" give "Ana Ruiz Soto". Persona
                    // must be non-null here.
                    return string.Format ("{0} {1} {2}",Persona.nombres,Persona.apPaterno,Persona.apMaterno);
            }
                set
                {
                    _Nombre = value;
                    OnPropertyChanged("Nombre");
                }
            }
            public bool IsChecked
            {
                get
                {
                    return _isChecked;
                }
                set
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
           }
        /// <summary>
        /// Replacing the person raises no PropertyChanged, so a bound Nombre keeps its old text
        /// until another notice arrives.
        /// </summary>
        public Negocio.Persona Persona
        {
            get => persona;
            set => persona = value;
        }

            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        public InvolucradosList()
        {
            Nombre = string.Empty;
            IsChecked = false;
            // Gives the name getter a person to read, so a row built through this constructor
            // starts with a non-null Persona.
            Persona = new Negocio.Persona();
        }

        public InvolucradosList(string nombre):this()
        {
            Nombre = nombre;
        }

        public InvolucradosList(string nombre, bool isChecked):this(nombre)
        {
            IsChecked = isChecked;
        }
        /// <summary>
        /// Does not chain to this(), so Persona is exactly pers.
        /// </summary>
        public InvolucradosList(string nombre, bool isChecked,Negocio.Persona pers)
        {
            Nombre = nombre;
            IsChecked = isChecked;
            Persona = pers;
        }
    }
}
