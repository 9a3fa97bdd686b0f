namespace SendEmailDelay.Models
{
    /// <summary>
    /// Numbers are local ordinals, not the letter codes named in each member.
    /// </summary>
    public enum UnidadMedida
    {
        //KGM – Kilogramo
        KGM = 1,
        //TNE – Tonelada 
        TNE = 2,
        //GCR – Quintal que equivale a 100 kg 
        GCR = 3
    }
}
