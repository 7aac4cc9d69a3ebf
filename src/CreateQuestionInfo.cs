/// <summary>
/// A question with its answers; correctAnswerIndex points into answers.
/// </summary>
public class CreateQuestionInfo
{
    public string questionText;
    public string[] answers;
    public int correctAnswerIndex;
}
