/*
 * Maps a language model name to an ILanguageModel by checking three sources in order: the built-in
 * enum models allowed at the given feature level, then the Ollama client, then the external
 * client. GetAvailableLanguageModelNames lists the same three sources in that order, and Union
 * removes duplicate names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnumsNET;
using Evtanix.DesktopAssistant.Client.Exceptions;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Core.Json;

namespace Evtanix.DesktopAssistant.Client.Services;

public class LanguageModelFactory
{
    private readonly OllamaClient _ollamaClient;
    private readonly ExternalLanguageModelClient _externalLanguageModelClient;

    /// <summary>
    /// Built-in models are listed by their EnumMember value, the same string TryCreate parses, so
    /// each listed name can be passed back in.
    /// </summary>
    public IEnumerable<string> GetAvailableLanguageModelNames(int FeatureLevel)
    {
        return Enums.GetValues<InternalChatLanguageModel>()
                    .Where(x => new BuiltInLanguageModel(x).IsAvailable(FeatureLevel))
                    .Select(x => x.AsString(EnumFormat.EnumMemberValue))
                    .Union(_ollamaClient.LanguageModels.Keys)
                    .Union(_externalLanguageModelClient.LanguageModelNames)
                    .ToList();
    }

    public LanguageModelFactory(OllamaClient OllamaClient, ExternalLanguageModelClient ExternalLanguageModelClient)
    {
        _ollamaClient = OllamaClient;
        _externalLanguageModelClient = ExternalLanguageModelClient;
    }

    /// <summary>
    /// A built-in name whose model is not available at FeatureLevel is not rejected here; it falls
    /// through to the Ollama and external lookups, and the result is null when none of them knows
    /// the name.
    /// </summary>
    public ILanguageModel TryCreate(string Name, int FeatureLevel = Int32.MaxValue)
    {
        var builtInModel = LanguageModelFactory.TryCreateBuiltInLanguageModel(Name, FeatureLevel);
        if (builtInModel != null)
        {
            return builtInModel;
        }

        return _ollamaClient.GetModel(Name)
            ?? _externalLanguageModelClient.GetModel(Name);
    }

    public static BuiltInLanguageModel TryCreateBuiltInLanguageModel(string Name, int FeatureLevel = Int32.MaxValue)
    {
        // Matching is case-sensitive and compares against the EnumMember value, not the C# member
        // name.
        if (Enums.TryParse(Name, false, out InternalChatLanguageModel model, EnumFormat.EnumMemberValue))
        {
            var internalModel = new BuiltInLanguageModel(model);
            if (internalModel.IsAvailable(FeatureLevel))
            {
                return internalModel;
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup as TryCreate, but throws LanguageModelNotFoundException instead of returning
    /// null.
    /// </summary>
    public ILanguageModel Create(string Name, int FeatureLevel = Int32.MaxValue)
    {
        return TryCreate(Name, FeatureLevel)
            ?? throw new LanguageModelNotFoundException(Name);
    }

    /// <summary>
    /// Skips the IsAvailable check, so any enum value yields a model regardless of feature level.
    /// </summary>
    public ILanguageModel Create(InternalChatLanguageModel InternalModel)
    {
        return new BuiltInLanguageModel(InternalModel);
    }
}
