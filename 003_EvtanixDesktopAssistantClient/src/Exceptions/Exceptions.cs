namespace Evtanix.DesktopAssistant.Client.Exceptions;

public class RealmWrapperException(string Message, Exception? InnerException = null) : Exception(Message, InnerException);

public class LanguageModelNotFoundException(string LanguageModel) : Exception($"Language model '{LanguageModel}' not found")
{
	public string LanguageModel { get; } = LanguageModel;
}

public class ContextWindowOverflowException(string Message) : Exception(Message);
