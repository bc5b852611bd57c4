/*
 * Reads the three token settings from configuration each time an instance is built, falling back
 * to 3, 12 and 1440. Every new instance therefore reflects the current configuration.
 */
using Galterex.Process.Data;

/// <summary>
/// Descripción breve de TokenizerParameters
/// </summary>
public class TokenizerParameters
{
    private const string MODULE = "Tokenizer";

    public int INACTIVITY_TIMEOUT { get; private set; }

    public int TOKEN_LENGHT { get; private set; }
    public int MAX_LIFE { get; private set; }

    public TokenizerParameters()
    {
        this.INACTIVITY_TIMEOUT = TAppConfiguration.GetConfiguration(MODULE, "tknzr_inactivity_timeout", 3);
        this.TOKEN_LENGHT = TAppConfiguration.GetConfiguration(MODULE, "tknzr_default_len", 12);
        this.MAX_LIFE = TAppConfiguration.GetConfiguration(MODULE, "tknzr_max_life",1440);
    }
}
