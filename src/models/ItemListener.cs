namespace schwein.models
{
    /// <summary>
    /// Wraps a parameterless method so a menu entry can call it when selected.
    /// </summary>
    public class ItemListener
    {
        public delegate void sel();

        private sel s;

        //Konstruktor: bekommt als Parameter eine andere Methode, die dann von dieser Methode hier aufgerufen 
        //werden soll....
        public ItemListener(sel s)
        {
            this.s = s;
        }

        public void select()
        {
            s();
        }

    }
}
