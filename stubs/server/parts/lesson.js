// Part of the server stand-in (see ../server.js): the lesson. The companion program starts a
// lesson for a deck (newlesson) and tells the add-in (lessonstarted), answers the start of a new
// deck's slide show (startlesson), keeps the slide shown (slidenav, showpresentation), resumes and
// ends the lesson (lessonended); the web API takes the lesson's presentation with its slides and
// problems, the slides' pictures as they are uploaded, and the end of a lesson. A user's running
// lesson is listed in the user's JSON (User_On_Lessons), so a new sign-in offers to resume it.
'use strict';
const crypto = require('crypto');

module.exports = (ctx) => {
  const { state, send, log } = ctx;
  state.lessons = [];
  // Answers of the web API's v3 paths (RainRet_V3).
  const v3 = (data) => ({ code: 0, success: true, msg: '', data });
  const v3fail = (code, msg) => ({ code, success: false, msg });
  const newId = () => String(crypto.randomInt(100000000, 1000000000));

  // The user's lesson of that id, or the newest running one.
  const lessonOf = (userId, id) => state.lessons.slice().reverse().find((l) => l.userId === userId && (id ? l.id === id : !l.ended));
  // The lesson of a web API request: the lesson token in the bearer header, for its own user.
  const lessonOfRequest = (req) => {
    const m = /^Bearer (.+)$/.exec(req.headers.authorization || '');
    const user = ctx.userOfRequest(req);
    return m && user && state.lessons.find((l) => l.token === m[1] && l.userId === user.id);
  };
  const slideOf = (lesson, presId, slideId) => {
    const pres = lesson.presentations.find((p) => p.id === presId);
    return pres && pres.slides.find((s) => s.id === slideId);
  };
  const end = (lesson) => {
    lesson.ended = new Date().toISOString();
    log(`lesson ${lesson.id} ended`);
  };

  // The lesson as the add-in reads it (RainLessonBase), and as a running lesson of the user.
  const lessonJson = (l) => ({
    Title: l.title, Id: l.id, ClassroomID: l.classroomId, Token: l.token, QRCodeURL: l.qrcode,
    InviteCode: l.inviteCode, QRCodeText: l.qrcode, Clone: 0, CloneClassrooms: [],
  });
  ctx.userExtras.push((user) => ({
    User_On_Lessons: state.lessons.filter((l) => l.userId === user.id && !l.ended).map((l) => ({
      ID: l.id, Title: l.title, Start: l.start, Classroom_ID: l.classroomId, Token: l.token, QR_Code: l.qrcode,
      Invite_Code: l.inviteCode, QR_Code_Text: l.qrcode, Clone: 0, CloneClassrooms: [],
    })),
  }));

  Object.assign(ctx.companion, {
    // The teacher starts a lesson on a deck: it is made in the user's classroom and the add-in
    // shows the deck.
    newlesson: (ws, msg) => {
      if (!ws.userId) return log('newlesson without a signed-in user');
      const id = newId();
      const lesson = {
        id, userId: ws.userId, title: msg.title || String(msg.filepath || '').replace(/^.*[\\/]/, '').replace(/\.\w+$/, ''),
        classroomId: 'class-' + ws.userId, token: crypto.randomBytes(16).toString('hex'), inviteCode: id.slice(-6),
        qrcode: `${ctx.baseUrl(ws.host)}/lesson/${id}`, filepath: msg.filepath, start: new Date().toISOString().slice(0, 19),
        presentations: [], current: null, ended: null,
      };
      state.lessons.push(lesson);
      send(ws, { cmd: 'lessonstarted', lesson: lessonJson(lesson), filepath: lesson.filepath });
    },
    // A show begins with the companion's pad in front. A deck new to the lesson waits for the
    // companion's window, which is ready at once; the pad leaves the slides to the teacher
    // (launchpresentation) as soon as the lesson has the deck.
    beginslideshow: (ws, msg) => {
      if (!lessonOf(ws.userId)) return;
      send(ws, msg.newpres ? { cmd: 'startlesson', hwnd: 0 } : { cmd: 'launchpresentation' });
    },
    presentationcreated: (ws, msg) => {
      const lesson = lessonOf(ws.userId, msg.Id);
      if (lesson && !lesson.ended) send(ws, { cmd: 'launchpresentation' });
    },
    slidenav: (ws, msg) => {
      const lesson = lessonOf(ws.userId, msg.lesson_id);
      if (!lesson || lesson.ended) return;
      const slide = slideOf(lesson, msg.pre_id, msg.slide_id);
      lesson.current = {
        presentationId: msg.pre_id, index: msg.index, slideId: msg.slide_id, step: msg.slide_sequence_step,
        problem: slide && slide.problem ? slide.problem : null,
      };
    },
    resumelesson: (ws) => {
      const lesson = lessonOf(ws.userId);
      if (lesson) send(ws, { cmd: 'lessonstarted', lesson: lessonJson(lesson), filepath: lesson.filepath });
    },
    endlesson: (ws, msg) => {
      const lesson = lessonOf(ws.userId, msg.id);
      if (!lesson) return;
      if (!lesson.ended) end(lesson);
      send(ws, { cmd: 'lessonended', id: lesson.id });
    },
  });
  ctx.companion.showpresentation = ctx.companion.slidenav;

  Object.assign(ctx.api, {
    // The deck shown in the lesson, with its slides (problems, notes, pictures so far): it gets
    // an id, and each slide one, in slide order.
    'POST /api/v3/lesson/presentation/new': (req, body) => {
      const lesson = lessonOfRequest(req);
      if (!lesson || lesson.ended) return v3fail(50001, 'No such lesson');
      const pres = {
        id: newId(), title: body.title,
        slides: (body.slides || []).map((s, i) => ({ id: newId(), index: i + 1, cover: s.cover || null, problem: s.problem || null, note: s.note || null })),
      };
      lesson.presentations.push(pres);
      return v3({ id: pres.id, slides: pres.slides.map((s) => s.id) });
    },
    // Slides whose picture (or problem, notes) changed after the deck was sent.
    'POST /api/v3/lesson/presentation/update-slides': (req, body) => {
      const lesson = lessonOfRequest(req);
      if (!lesson || lesson.ended) return v3fail(50001, 'No such lesson');
      for (const s of body.slides || []) {
        const slide = slideOf(lesson, body.presentationId, s.id);
        if (!slide) return v3fail(50002, 'No such slide');
        Object.assign(slide, { cover: s.cover || slide.cover, problem: s.problem || null, note: s.note || null });
      }
      return v3(null);
    },
    'POST /api/v3/lesson/end': (req) => {
      const lesson = lessonOfRequest(req);
      if (!lesson) return v3fail(50001, 'No such lesson');
      if (!lesson.ended) end(lesson);
      return v3(null);
    },
  });

  ctx.views.lessons = () => state.lessons.map((l) => ({
    id: l.id, userId: l.userId, title: l.title, classroomId: l.classroomId, filepath: l.filepath, start: l.start,
    presentations: l.presentations.map((p) => ({ ...p, slides: p.slides.map((s) => ({ ...s, picture: !!ctx.storedFile(s.cover) })) })),
    current: l.current, ended: l.ended,
  }));
};
