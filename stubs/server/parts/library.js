// Part of the server stand-in (see ../server.js): the question library of the web API, loaded
// from a data file given at start (--library path.json: an array of questions in the shape the
// add-in reads as Rain.Problem.LibQuestion, each with its template "id"); the questions picked
// on the library page, kept under a temporary key as the page hands it back; the uses recorded.
// Besides, /stub/push sends any companion message to the connected add-ins, which acts the
// companion's own windows (AI questions, interactions, resources) and the pages they hold.
'use strict';
const fs = require('fs');
const crypto = require('crypto');

module.exports = (ctx) => {
  const { opts, state, ok, fail, send } = ctx;
  const file = [].concat(opts.library || [])[0];
  state.library = file ? JSON.parse(fs.readFileSync(file, 'utf8')) : [];
  state.picks = {};
  state.libraryUses = [];
  // The user of a library request: the session cookie, or the token in the body.
  const userOf = (req, body) => ctx.userOfRequest(req) || ctx.userOfToken(body.user_token);

  Object.assign(ctx.api, {
    // The template ids of the questions picked under a key.
    'POST /c27/external/xuekewang/get_ppt_temp_template_ids/': (req, body) => {
      const user = userOf(req, body);
      if (!user) return fail(401, 'Not signed in');
      const pick = state.picks[body.temp_key];
      if (!pick || pick.user !== user.id) return fail(404, 'No questions picked under this key');
      return ok({ template_ids: pick.ids });
    },
    // The questions of the template ids asked for.
    'POST /c27/online_courseware/problem_library/ppt_batch_import_problems/': (req, body) => {
      if (!userOf(req, body)) return fail(401, 'Not signed in');
      const ids = [].concat(body.template_ids || []).map(String);
      return ok({ problem_list: state.library.filter((q) => ids.includes(String(q.id))) });
    },
    'POST /c27/online_courseware/problem_library/record_library_use/': (req, body) => {
      const user = userOf(req, body) || ctx.userOfToken(body.auth);
      if (!user) return fail(401, 'Not signed in');
      state.libraryUses.push({ user: user.id, operate_type: body.operate_type });
      return ok(null);
    },
  });

  ctx.views.library = () => state.library.map((q) => ({ id: q.id, ProblemType: q.ProblemType }));
  ctx.views.picks = () => state.picks;
  ctx.views.libraryUses = () => state.libraryUses;

  Object.assign(ctx.stub, {
    // The library page: the user (id or phone; the first when none) picks the questions of the
    // template ids given (ids=a,b); the answer holds the key the page hands to the add-in as
    // rain://questions/{key}.
    'POST /stub/library/pick': (req, body) => {
      const user = body.user ? ctx.users.find((u) => u.id === body.user || u.phone === body.user) : ctx.users[0];
      if (!user) return fail(404, 'No such user');
      const ids = String(body.ids || '').split(',').filter((id) => state.library.some((q) => String(q.id) === id));
      if (ids.length === 0) return fail(404, 'No such question in the library');
      const key = crypto.randomBytes(8).toString('hex');
      state.picks[key] = { user: user.id, ids };
      return ok({ key, url: 'rain://questions/' + key });
    },
    // A companion message (the JSON body, or the query's fields) to every connected add-in.
    'POST /stub/push': (req, body) => {
      if (!body.cmd) return fail(400, 'No cmd');
      const targets = ctx.connections();
      targets.forEach((ws) => send(ws, body));
      return ok({ count: targets.length });
    },
  });
};
