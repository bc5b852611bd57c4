namespace AppEngine.Web.HTML.tags
{
    /// <summary>
    /// An iframe element that renders with an explicit closing tag.
    /// </summary>
    public class iframe : htmlBaseContainer
    {
        /// <summary>
        /// Constructor basico para un iframe.
        /// Lo unico que hace es inicializar la etiqueta
        /// </summary>
        public iframe() : base("iframe") { }



        /// <summary>
        /// Constructor simple del iframe, que recibe directamente el atributo src
        /// </summary>
        /// <param name="src">El enlace hacia donde se dirigira por defecto el iframe</param>
        public iframe(string src) : base("iframe")
        {
            Attr("src", src);
        }
        /// <summary>
        /// Define el ancho del iframe.
        /// </summary>
        /// <param name="width">El ancho si lo hay.</param>
        public iframe Width(int width)
        {
            Attr("width", width + "px");
            return this;
        }

        /// <summary>
        /// Define la altura del iframe.
        /// </summary>
        /// <param name="height">La altura si la hay.</param>
        public iframe Height(int height)
        {
            Attr("height", height + "px");
            return this;
        }

        /// <summary>
        /// Define la direccion que tendra el iframe.
        /// </summary>
        /// <param name="src">La direccion que tendra el iframe.</param>
        public iframe Src(string src)
        {
            Attr("src", src);
            return this;
        }

    }
}
