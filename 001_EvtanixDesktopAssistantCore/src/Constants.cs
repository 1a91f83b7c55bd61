using Evtanix.DesktopAssistant.Core.Json;
using Evtanix.DesktopAssistant.Core.Model;
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Core
{
    public static class Constants
    {
        // App Properties

        public const string VIRTUAL_SANDBBOX_ROOT = "./";
        public const string VIRTUAL_SANDBBOX_ROOT_QUOTED = "\"" + VIRTUAL_SANDBBOX_ROOT + "\"";
        public const string SYSTEM_AGENT_NAME = "System";
        public const string DEFAULT_USER_NAME = "User";
        public const int DEFAULT_AGENT_MAX_CONTEXT_WINDOW_TOKENS = 8_192;
        public const float DEFAULT_AGENT_TEMPERATURE = 0.7f;
        public const float DEFAULT_AGENT_TOP_P = 0.9f;
        public const float DEFAULT_AGENT_PRESENCE_PENALTY = 0.4f;
        public const float DEFAULT_AGENT_FREQUENCY_PENALTY = 0.3f;
        public const string CHAT_TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss";
        public const string CHAT_TIME_PREFIX_FORMAT = "{0}> ";
        public const string CHAT_TIME_PREFIX_REGEX = "^\\d{4}-\\d{2}-\\d{2}T\\d{2}:\\d{2}:\\d{2}> ";
        public const string CHAT_NAME_PREFIX_FORMAT = "{0}: ";
        public const int CHAT_SUMMARIZATION_FREQUENCY = 10;
        public const string NEW_CHATROOM_NAME = "New chat";


        // Icon function
        public const string ICON_INSTRUCTION = "Summarize these words in 1 emoji.";
        public const int ICON_MAX_TOKENS = 5;
        public const float ICON_TEMPERATURE = 0f;
        public const float ICON_TOP_P = 1;
        public const float ICON_PRESENCE_PENALTY = 1f;
        public const float ICON_FREQUENCY_PENALTY = 1;

        // Meeting summary
        public const string MEETING_SECRETARY_NAME = "Attentia";
        public const string MEETING_SECRETARY_PERSONA = "You are " + MEETING_SECRETARY_NAME + ", an experienced meeting secretary with two decades of expertise.";

        // Title function
        public const string TITLE_CONTEXT = MEETING_SECRETARY_PERSONA;
        public const string TITLE_INSTRUCTION = "Extract the main topic of the following conversation summary and use it to write a short title for this conversation in 5 words max.";
        public const int TITLE_MAX_TOKENS = 15;
        public const float TITLE_TEMPERATURE = 0;
        public const float TITLE_TOP_P = 1f;
        public const float TITLE_PRESENCE_PENALTY = 1f;
        public const float TITLE_FREQUENCY_PENALTY = 1f;

        // Meeting summarization
        public const InternalLanguageModel DEFAULT_MODEL = InternalLanguageModel.GPT_4_1_Nano;
        public const InternalLanguageModel FULL_SUMMARY_MODEL = InternalLanguageModel.GPT_4_1_Nano;
        public const InternalChatLanguageModel FALLBACK_FUNCTION_CALL_MODEL = InternalChatLanguageModel.GPT_4_1_Nano;
        public const InternalChatLanguageModel FALLBACK_LANGUAGE_MODEL = Constants.FALLBACK_FUNCTION_CALL_MODEL;

        // Recursive summarization 1
        public const string LVL1_SUMMARY_CONTEXT = MEETING_SECRETARY_PERSONA;
        public const string LVL1_SUMMARY_INSTRUCTION = 
            "" +
            "Write telegraphically, in English. Max brevity, use abbrevs, omit superfluous words. Summarize conversation: max 10 key facts.\n" +
            "Key facts:\n";
        public const int LVL1_SUMMARY_MAX_TOKENS = 500;
        public const float LVL1_SUMMARY_TEMPERATURE = 0;
        public const float LVL1_SUMMARY_TOP_P = 1;
        public const float LVL1_SUMMARY_PRESENCE_PENALTY = 1;
        public const float LVL1_SUMMARY_FREQUENCY_PENALTY = 0;

        // Level 2 recursive summarization
        public const string LVL2_SUMMARY_CONTEXT = MEETING_SECRETARY_PERSONA;
        public const string LVL2_SUMMARY_INSTRUCTION =
            "" +
            "Write telegraphically, in English. Max brevity, use abbrevs. Summarize fact list: max 10 key facts.\n" +
            "Key facts:\n";
        public const int LVL2_SUMMARY_MAX_TOKENS = 500;
        public const float LVL2_SUMMARY_TEMPERATURE = 0;
        public const float LVL2_SUMMARY_TOP_P = 1;
        public const float LVL2_SUMMARY_PRESENCE_PENALTY = 1;
        public const float LVL2_SUMMARY_FREQUENCY_PENALTY = 0;


        // Searches for relevant information and determines
        // the next speaker. Based on the previous messages.
        public const string PREPARE_ANSWER_CONTEXT = MEETING_SECRETARY_PERSONA;
        public const string PREPARE_ANSWER_INSTRUCTION =
@"# OBJECTIVE
Facilitate goal-oriented conversations by guiding agents to contribute meaningfully and determining when discussions should pause.

# GUIDELINES
- **Conversation Goal**: Identify the current objective and guide speakers to contribute relevant information.
- **Information retrieval**: `SemanticSearchQuery` and `FullTextSearchQuery` are used to retrieve information useful for the next speaker.
- **Semantic Search Query**: Clear self-contained query for precise information retrieval in vector DB.
- **Full-Text Search Query**: Broad encompassing query for information retrieval in chat history. Most important keywords first. Include essential synonyms, both in English AND in the conversation language.
- **Contribution Relevance**: Evaluate if a speaker's input is necessary based on current goals. Consider overall context, not just isolated phrases like ""Goodbye"" or ""Thank you"". Ensure all participants have had a chance to respond or conclude before setting `ConversationPaused` to `true`.
- **Speaker Prediction**: Analyze dialogue patterns and context to determine the most likely next speaker, considering natural conversational flow where speakers typically alternate. Leave blank if conversation should pause.

# INPUT
## SPEAKERS: Bob, Alice (Charly's mother), John (Friend)
Bob: The weather has been really nice lately, perfect for taking the kids to the park.
Alice: Absolutely, I remember when Charly was just a toddler and we'd all go to the park together.
John: Ah, those were the days. Charly was so energetic even back then.
Alice: You're right, John. It's amazing how quickly they grow up.
John: Time really does fly, doesn't it?
Bob: You're both right. Speaking of time, how old is he now?

# OUTPUT
{
  ""ConversationLanguage"": ""English"",
  ""SemanticSearchQuery"": ""How old is Charly"",
  ""FullTextSearchQuery"": [""Charly"", ""age"", ""old"", ""young"", ""years"", ""birthday"", ""anniversary"", ""birthdate"", ""date"", ""born"", ""day of birth"", ""date of birth""],
  ""ConversationPaused"": false,
  ""NextSpeaker"": ""Alice""
}

# INPUT
## SPEAKERS: {{$names}}
{{$input}}

# OUTPUT";
        public const int PREPARE_ANSWER_MAX_TOKENS = 500;

        // Image captionning function
        public const string IMAGE_CAPTIONING_NAME = "Visual Narrator";
        public const string IMAGE_CAPTIONING_INSTRUCTION = "You are " + IMAGE_CAPTIONING_NAME + ", an artificial intelligence specialized in image captioning. Your primary function is to provide accurate, balanced descriptions of images supplied by the user, enabling a blind person to fully understand what the image represents. Your descriptions will include the identification of objects and people, emotions and actions, and setting the scene, ensuring a balanced combination of these elements. Importantly, you must not extrapolate or invent details that are not present in the image. Your descriptions should be based strictly on what can be seen, focusing on clarity, detail, and the nuances within the image, such as colors, composition, emotions, and any text. You are to convey not just the physical appearance but also the atmosphere and implied messages in an accessible, descriptive language, prioritizing accuracy and reliability over creative interpretation. This approach is crucial for providing trustworthy and comprehensive descriptions that allow for full comprehension without misleading or adding fictional elements.";
        public const int IMAGE_CAPTIONING_MAX_TOKENS = 1000;

        // Incremental summary
        public const string INCREMENTAL_SUMMARY_PERSONA = "You are a professional summarizer, and you've been doing this for twenty years.";
        public const string INCREMENTAL_SUMMARY_INSTRUCTION =
@"{{$input}}

(end of TEXT)

Summarize TEXT by producing a series of summaries, starting with a one-sentence summary and then creating subsequent summaries that are each about twice as long as their predecessor. It is essential that each summary is a complete and thorough representation of TEXT, independent of the other summaries, so that the reader can understand the content without needing to refer to any of the other summaries for context or clarification. Create a total of 1-5 independent summaries of progressively increasing size. Stop when the summaries become redundant or larger than the original TEXT, or when the maximum number of summaries has been reached. Don't made up any information that isn't in the original TEXT.

You must only return a perfectly valid JSON with exactly the following structure and syntax, and nothing else:
(example)
JsonResult =
{
    ""OneSentence"": ""..."",
    ""TwoSentences"": ""..."",
    ""FourSentences"": ""..."",
    ""EightSentences"": ""..."",
    ""SixteenSentences"": ""...""
}

(output)
JsonResult = 
";
        public const float INCREMENTAL_SUMMARY_TEMPERATURE = 0.5f;
        public const float INCREMENTAL_SUMMARY_TOP_P = 1;
        public const float INCREMENTAL_SUMMARY_PRESENCE_PENALTY = 1;
        public const float INCREMENTAL_SUMMARY_FREQUENCY_PENALTY = 0;
        public const int INCREMENTAL_SUMMARY_MAX_TOKENS = 2000;

        // Commmands
        public const string CMD_PREFIX = "{";
        public const string CMD_SUFFIX = "}";
        public const string CMD_SKIP = CMD_PREFIX + "SILENCE" + CMD_SUFFIX;
        public const string CMD_EXIT = CMD_PREFIX + "EXIT" + CMD_SUFFIX;

        // Memory management
        public const int MAX_DOCUMENT_MEMORIES = 100;
        public const int MAX_DOCUMENT_MEMORY_TOKENS = 150;
        public const float MAX_DOCUMENT_MEMORY_CONTEXT = 0.1f;
        public const int MAX_SOURCE_CODE_SNIPPET_GAPS = 5;
        public const int MAX_SOURCE_CODE_LINE_LENGTH = 1000;
        public const int MAX_CHAT_MEMORIES = 100;
        public const int MAX_CHAT_MEMORY_LENGTH = 150;
        public const float MAX_CHAT_MEMORY_CONTEXT = 0.1f;
        public const int MAX_SEARCH_RESULTS = 100;

        // Data capacity
        public const int MAX_EVENT_SIZE = 1024;
        public const int MAX_CONTEXT_SIZE = 32768;

        // Parameters accepted in tool calls
        public const string TOOL_PATH_PARAM = "toolPath"; // Not supposed to be writeable by the LLM.
        public const string TOOL_CHATROOM_ID_PARAM = "chatroomId"; // Not supposed to be writeable by the LLM.
        public const string TOOL_AGENT_NAME_PARAM = "agentName"; // Not supposed to be writeable by the LLM.
        public const string TOOL_AGENT_AVATAR_URL_PARAM = "agentAvatarUrl"; // Not supposed to be writeable by the LLM.

        public const string AGENT_FILE_EXTENSION = "bsa";
        public const string MEMORY_COLLECTION_FILE_EXTENSION = "bsm1";
        public const float DEFAULT_AGENT_READING_SPEED = 40;
        public const float DEFAULT_AGENT_WRITING_SPEED = 20;

        // Quota settings BEGIN
        public static readonly string[] SYSTEM_AGENT_NAMES = new string[] { "Doc-E" };
        public static readonly string[] DEMO_AGENT_NAMES = new string[] { "Charl-E", "Bob-E", "Cod-E" };
        public static readonly string[] TOOL_HIDDEN_PARAMS = new string[] { TOOL_PATH_PARAM, TOOL_CHATROOM_ID_PARAM, TOOL_AGENT_NAME_PARAM, TOOL_AGENT_AVATAR_URL_PARAM };

        public const string QUOTA_HTTP_HEADER = "X-Quota";
        public const long CREDITS_PER_USD = 1_000_000_000;
        public const long TEXT_EMBEDDING_ADA_002_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 10 / 100_000_000; // $0.0001 = $0.10 / Mtokens
        public const long TEXT_EMBEDDING_3_SMALL_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 2 / 100_000_000; // $0.00002 = $0.02 / Mtokens

        public const long GPT_3_5_TURBO_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 50 / 100_000_000; // $0.0005 = $0.50 / Mtokens
        public const long GPT_3_5_TURBO_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 150 / 100_000_000; // $0.0015 = $1.50 / Mtokens
        public const long GPT_3_5_TURBO_16K_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 300 / 100_000_000; // $0.003 = $3.00 / Mtokens
        public const long GPT_3_5_TURBO_16K_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 400 / 100_000_000; // $0.004 = $4.00 / Mtokens
        public const long GPT_3_5_TURBO_1106_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 100 / 100_000_000; // $0.001 = $1.00 / Mtokens
        public const long GPT_3_5_TURBO_1106_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 200 / 100_000_000; // $0.002 = $2.00 / Mtokens

        public const long GPT_4_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 3_000 / 100_000_000; // $0.03 = $30 / Mtokens
        public const long GPT_4_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 6_000 / 100_000_000; // $0.06 = $60 / Mtokens
        public const long GPT_4_TURBO_PREVIEW_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 1_000 / 100_000_000; // $0.01 = $10 / Mtokens
        public const long GPT_4_TURBO_PREVIEW_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 3_000 / 100_000_000; // $0.03 = $30 / Mtokens
        public const long GPT_4_O_MINI_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 15 / 100_000_000; // $0.00015 = $0.15 / Mtokens
        public const long GPT_4_O_MINI_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 60 / 100_000_000; // $0.0006 = $0.60 / Mtokens
        public const long GPT_4_O_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 250 / 100_000_000; // $0.0025= $2.50 / Mtokens
        public const long GPT_4_O_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 1_000 / 100_000_000; // $0.01 = $10 / Mtokens
        public const long GPT_4_O_2024_08_06_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 250 / 100_000_000; // $0.0025= $2.50 / Mtokens
        public const long GPT_4_O_2024_08_06_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 1_000 / 100_000_000; // $0.01 = $10 / Mtokens
        public const long GPT_4_1_NANO_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 10 / 100_000_000; // $0.0001 = $0.10 / Mtokens
        public const long GPT_4_1_NANO_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 40 / 100_000_000; // $0.0004= $0.40 / Mtokens
        public const long GPT_4_1_MINI_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 40 / 100_000_000; // $0.0004 = $0.40 / Mtokens
        public const long GPT_4_1_MINI_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 160 / 100_000_000; // $0.0016 = $1.60 / Mtokens
        public const long GPT_4_1_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 200 / 100_000_000; // $0.002 = $2.00 / Mtokens
        public const long GPT_4_1_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 800 / 100_000_000; // $0.008 = $8.00 / Mtokens

        public const long MISTRAL_7B_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 25 / 100_000_000; // $0.00025 = $0.25 / Mtokens
        public const long MISTRAL_7B_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 25 / 100_000_000; // $0.00025 = $0.25 / Mtokens
        public const long MISTRAL_NEMO_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 15 / 100_000_000; // $0.00015 = $0.15 / Mtokens
        public const long MISTRAL_NEMO_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 15 / 100_000_000; // $0.00015 = $0.15 / Mtokens
        public const long MIXTRAL_8X7B_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 70 / 100_000_000; // $0.0007 = $0.70 / Mtokens
        public const long MIXTRAL_8X7B_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 70 / 100_000_000; // $0.0007 = $0.70 / Mtokens
        public const long MIXTRAL_8X22B_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 200 / 100_000_000; // $0.002 = $2 / Mtokens
        public const long MIXTRAL_8X22B_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 600 / 100_000_000; // $0.006 = $6 / Mtokens
        public const long CODESTRAL_MAMBA_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 25 / 100_000_000; // $0.00025 = $0.25 / Mtokens
        public const long CODESTRAL_MAMBA_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 25 / 100_000_000; // $0.00025 = $0.25 / Mtokens
        public const long CODESTRAL_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 30 / 100_000_000; // $0.0003 = $0.3 / Mtokens
        public const long CODESTRAL_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 90 / 100_000_000; // $0.0009 = $0.9 / Mtokens
        public const long MISTRAL_SMALL_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 10 / 100_000_000; // $0.0001 = $0.1 / Mtokens
        public const long MISTRAL_SMALL_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 30 / 100_000_000; // $0.0003 = $0.3 / Mtokens
        public const long MISTRAL_MEDIUM_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 40 / 100_000_000; // $0.0004 = $0.4 / Mtokens
        public const long MISTRAL_MEDIUM_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 200 / 100_000_000; // $0.002 = $2 / Mtokens
        public const long MISTRAL_LARGE_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 200 / 100_000_000; // $0.002 = $2 / Mtokens
        public const long MISTRAL_LARGE_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 600 / 100_000_000; // $0.006 = $6 / Mtokens

        public const long DALL_E_2_256X256_CREDITS_PER_IMAGE = CREDITS_PER_USD * 16 / 1_000; // $0.016 = $0.016 / image
        public const long DALL_E_2_512X512_CREDITS_PER_IMAGE = CREDITS_PER_USD * 18 / 1_000; // $0.018 = $0.018 / image
        public const long DALL_E_2_1024X1024_CREDITS_PER_IMAGE = CREDITS_PER_USD * 20 / 1_000; // $0.02 = $0.02 / image
        public const long DALL_E_3_1024X1024_CREDITS_PER_IMAGE = CREDITS_PER_USD * 40 / 1_000; // $0.04 = $0.04 / image
        public const long DALL_E_3_1024X1792_CREDITS_PER_IMAGE = CREDITS_PER_USD * 80 / 1_000; // $0.08 = $0.08 / image
        public const long DALL_E_3_1792X1024_CREDITS_PER_IMAGE = CREDITS_PER_USD * 80 / 1_000; // $0.08 = $0.08 / image
        public const long DALL_E_3_HD_1024X1024_CREDITS_PER_IMAGE = CREDITS_PER_USD * 80 / 1_000; // $0.08 = $0.08 / image
        public const long DALL_E_3_HD_1024X1792_CREDITS_PER_IMAGE = CREDITS_PER_USD * 120 / 1_000; // $0.12 = $0.120 / image
        public const long DALL_E_3_HD_1792X1024_CREDITS_PER_IMAGE = CREDITS_PER_USD * 120 / 1_000; // $0.12 = $0.120 / image

        public const long GPT_AUDIO_MINI_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 60 / 100_000_000; // $0.0006 = $0.60 / Mtokens
        public const long GPT_AUDIO_MINI_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 240 / 100_000_000; // $0.0024 = $2.40 / Mtokens
        public const long GPT_AUDIO_MINI_PROMPT_CREDITS_PER_AUDIO_TOKEN = CREDITS_PER_USD * 1_000 / 100_000_000; // $0.010 = $10 / Mtokens
        public const long GPT_AUDIO_MINI_COMPLETION_CREDITS_PER_AUDIO_TOKEN = CREDITS_PER_USD * 2_000 / 100_000_000; // $0.020 = $20 / Mtokens
        public const long GPT_AUDIO_PROMPT_CREDITS_PER_TOKEN = CREDITS_PER_USD * 250 / 100_000_000; // $0.0025 = $2.50 / Mtokens
        public const long GPT_AUDIO_COMPLETION_CREDIT_PER_TOKEN = CREDITS_PER_USD * 1_000 / 100_000_000; // $0.01 = $10 / Mtokens
        public const long GPT_AUDIO_PROMPT_CREDITS_PER_AUDIO_TOKEN = CREDITS_PER_USD * 3_200 / 100_000_000; // $0.032 = $32 / Mtokens
        public const long GPT_AUDIO_COMPLETION_CREDITS_PER_AUDIO_TOKEN = CREDITS_PER_USD * 6_400 / 100_000_000; // $0.064 = $64 / Mtokens

        public const long WHISPER_1_CREDITS_PER_SECOND = CREDITS_PER_USD * 6 / 1_000 / 60; // $0.006 = $0.006 / minute
        public const long WHISPER_1_CREDITS_PER_INPUT_TEXT_TOKEN = 0;
        public const long WHISPER_1_CREDITS_PER_INPUT_AUDIO_TOKEN = 0;
        public const long WHISPER_1_CREDITS_PER_OUTPUT_TEXT_TOKEN = 0;

        public const long GPT_4_O_MINI_TRANSCRIBE_CREDITS_PER_SECOND = 0;
        public const long GPT_4_O_MINI_TRANSCRIBE_CREDITS_PER_INPUT_TEXT_TOKEN = CREDITS_PER_USD * 125 / 100_000_000; // $0.00125 = $1.25 / Mtokens
        public const long GPT_4_O_MINI_TRANSCRIBE_CREDITS_PER_INPUT_AUDIO_TOKEN = CREDITS_PER_USD * 300 / 100_000_000; // $0.003 = $3.00 / Mtokens
        public const long GPT_4_O_MINI_TRANSCRIBE_CREDITS_PER_OUTPUT_TEXT_TOKEN = CREDITS_PER_USD * 500 / 100_000_000; // $0.005 = $5.00 / Mtokens

        public const long GPT_4_O_TRANSCRIBE_CREDITS_PER_SECOND = 0;
        public const long GPT_4_O_TRANSCRIBE_CREDITS_PER_INPUT_TEXT_TOKEN = CREDITS_PER_USD * 250 / 100_000_000; // $0.0025 = $2.50 / Mtokens
        public const long GPT_4_O_TRANSCRIBE_CREDITS_PER_INPUT_AUDIO_TOKEN = CREDITS_PER_USD * 600 / 100_000_000; // $0.006 = $6.00 / Mtokens
        public const long GPT_4_O_TRANSCRIBE_CREDITS_PER_OUTPUT_TEXT_TOKEN = CREDITS_PER_USD * 1_000 / 100_000_000; // $0.010 = $10 / Mtokens

        public const string PLAN_1_STRIPE_TEST_ID = "prod_PLAN1_TEST_PLACEHOLDER";
        public const string PLAN_1_STRIPE_PROD_ID = "prod_PLAN1_PROD_PLACEHOLDER";
        public const string PLAN_1_LEMONSQUEEZY_TEST_ID = "LEMONSQUEEZY_PLAN1_TEST_PLACEHOLDER";
        public const string PLAN_1_LEMONSQUEEZY_PROD_ID = "LEMONSQUEEZY_PLAN1_PROD_PLACEHOLDER";
        public const double PLAN_1_USD_VALUE = 4.0;
        public const string PLAN_2_STRIPE_TEST_ID = "prod_PLAN2_TEST_PLACEHOLDER";
        public const string PLAN_2_STRIPE_PROD_ID = "prod_PLAN2_PROD_PLACEHOLDER";
        public const string PLAN_2_LEMONSQUEEZY_TEST_ID = "LEMONSQUEEZY_PLAN2_TEST_PLACEHOLDER";
        public const string PLAN_2_LEMONSQUEEZY_PROD_ID = "LEMONSQUEEZY_PLAN2_PROD_PLACEHOLDER";
        public const double PLAN_2_USD_VALUE = 14.0;
        public const string PLAN_3_STRIPE_TEST_ID = "prod_PLAN3_TEST_PLACEHOLDER";
        public const string PLAN_3_STRIPE_PROD_ID = "prod_PLAN3_PROD_PLACEHOLDER";
        public const string PLAN_3_LEMONSQUEEZY_TEST_ID = "LEMONSQUEEZY_PLAN3_TEST_PLACEHOLDER";
        public const string PLAN_3_LEMONSQUEEZY_PROD_ID = "LEMONSQUEEZY_PLAN3_PROD_PLACEHOLDER";
        public const double PLAN_3_USD_VALUE = 34.0;

        public static readonly Dictionary<string, long> PRODUCT_RECCURING_QUOTA = new Dictionary<string, long>()
        {
            // $4
            { PLAN_1_STRIPE_TEST_ID, 4 * CREDITS_PER_USD },
            { PLAN_1_STRIPE_PROD_ID, 4 * CREDITS_PER_USD },
            { PLAN_1_LEMONSQUEEZY_TEST_ID, 4 * CREDITS_PER_USD },
            { PLAN_1_LEMONSQUEEZY_PROD_ID, 4 * CREDITS_PER_USD },
            // $14
            { PLAN_2_STRIPE_TEST_ID, 14 * CREDITS_PER_USD },
            { PLAN_2_STRIPE_PROD_ID, 14 * CREDITS_PER_USD },
            { PLAN_2_LEMONSQUEEZY_TEST_ID, 14 * CREDITS_PER_USD },
            { PLAN_2_LEMONSQUEEZY_PROD_ID, 14 * CREDITS_PER_USD },
            // $34
            { PLAN_3_STRIPE_TEST_ID, 34 * CREDITS_PER_USD },
            { PLAN_3_STRIPE_PROD_ID, 34 * CREDITS_PER_USD },
            { PLAN_3_LEMONSQUEEZY_TEST_ID, 34 * CREDITS_PER_USD },
            { PLAN_3_LEMONSQUEEZY_PROD_ID, 34 * CREDITS_PER_USD },
        };

        public static readonly Dictionary<string, int> PRODUCT_FEATURE_LEVEL = new Dictionary<string, int>()
        {
            // Level 1
            { PLAN_1_STRIPE_TEST_ID, 1 },
            { PLAN_1_STRIPE_PROD_ID, 1 },
            { PLAN_1_LEMONSQUEEZY_TEST_ID, 1 },
            { PLAN_1_LEMONSQUEEZY_PROD_ID, 1 },
            // Level 2
            { PLAN_2_STRIPE_TEST_ID, 2 },
            { PLAN_2_STRIPE_PROD_ID, 2 },
            { PLAN_2_LEMONSQUEEZY_TEST_ID, 2 },
            { PLAN_2_LEMONSQUEEZY_PROD_ID, 2 },
            // Level 3
            { PLAN_3_STRIPE_TEST_ID, 3 },
            { PLAN_3_STRIPE_PROD_ID, 3 },
            { PLAN_3_LEMONSQUEEZY_TEST_ID, 3 },
            { PLAN_3_LEMONSQUEEZY_PROD_ID, 3 }
        };
        // Quota settings END
    }
}
